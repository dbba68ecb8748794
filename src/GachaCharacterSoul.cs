/*
 * Pools ten hidden particle systems at startup and flies them between scene transforms with
 * DOTween moves, launching one every interval seconds from a coroutine. Animation1 sends the first
 * three particles along paired start and end points, while Animation2 sends the whole pool from
 * one shared start point to one end point each. A particle is shown and played before its move,
 * then stopped and hidden when the move completes, so the pool built in Start must exist before
 * either animation runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class GachaCharacterSoul : MonoBehaviour
{
	[SerializeField] GameObject m_particlePrefab;
	[SerializeField] Transform[] m_startPos;
	[SerializeField] Transform[] m_endPos;
	[SerializeField] Transform m_startPos2;
	[SerializeField] Transform[] m_endPos2;
	[SerializeField] float interval;
	[SerializeField] float duration;
	List<ParticleSystem> m_particle = new List<ParticleSystem>();
	[Button("Animation1")] public int animation1;
	[Button("Animation2")] public int animation2;
	// Use this for initialization
	void Start () {
		// Ten instances make up the pool; Animation2 walks all of them, so m_endPos2 needs at
		// least ten entries.
		for (int i = 0; i < 10; i++)
		{
			ParticleSystem particle = Instantiate(m_particlePrefab).GetComponent<ParticleSystem>();
			particle.Stop();
			particle.gameObject.SetActive(false);
			m_particle.Add(particle);
		}
	}

	public void Animation1()
	{
		StartCoroutine(AnimationCoroutine1());
	}

	public IEnumerator AnimationCoroutine1()
	{
		// Uses only pool slots 0 to 2, so m_startPos and m_endPos each need at least three
		// entries.
		for (int i = 0; i < 3; i++)
		{
			// Per-iteration copy for the completion callback, because the loop variable has moved
			// on by the time the tween ends.
			int a = i;
			m_particle[i].gameObject.transform.position = m_startPos[i].position;
			m_particle[i].gameObject.SetActive(true);
			m_particle[i].Play();
			m_particle[i].gameObject.transform.DOMove(m_endPos[i].position,duration).OnComplete(() =>
			{
				m_particle[a].Stop();
				m_particle[a].gameObject.SetActive(false);
			});
			// With interval 0.2, the three launches start at 0, 0.2 and 0.4 seconds, each running
			// for duration.
			yield return new WaitForSeconds(interval);
		}
		yield return null;
	}
	public void Animation2()
	{
		StartCoroutine(AnimationCoroutine2());
	}

	public IEnumerator AnimationCoroutine2()
	{
		for (int i = 0; i < m_particle.Count; i++)
		{
			// Same copy as in Animation1, so each completion callback hides its own particle.
			int a = i;
			m_particle[a].gameObject.transform.position = m_startPos2.position;
			m_particle[a].gameObject.SetActive(true);
			m_particle[a].Play();
			m_particle[a].gameObject.transform.DOMove(m_endPos2[i].position, duration).OnComplete(() =>
			{
				m_particle[a].Stop();
				m_particle[a].gameObject.SetActive(false);
				m_particle[a].gameObject.transform.gameObject.SetActive(false);
			});
			yield return new WaitForSeconds(interval);
		}
		yield return null;
	}
}
