/*
 * Shows a gear icon and per-index experience gauges. SetGauge jumps and sets the text for one
 * index, then a coroutine plays one full gauge fill per level-up before tweening to the final
 * value.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GearWindow : MonoBehaviour 
{
	[SerializeField]
    Image[] ImgGauge; 
	[SerializeField]
	Text[] TxtUpText;
	[SerializeField]
	Image ImgGear;

	float gaugeTime = 1f;

	/// <summary>
	/// ギア変更
	/// </summary>
	/// <param name="gear_id"></param>
	public void SetGear(int gear_id)
	{
    var gear_master = MasterBase<DB.Master.m_gear>.Find(x => x.id == gear_id);
		SingletonBehaviour<ResourceMan>.i.SetGearIcon(gear_master.assetbundle_id, Def.Enum.Attribute.Fire, ImgGear);
	}

	/// <summary>
	/// 経験値増加時に呼ばれます。
	/// </summary>
	public void SetGauge(int idx, int lvup, string txt, int from, int to) 
	{
		TxtUpText[idx].transform.gameObject.GetComponent<RectTransform>().DOLocalJump(
			TxtUpText[idx].transform.localPosition, 15, 3, 1.5f
		);
		TxtUpText[idx].text = txt;

		StartCoroutine(LvUpGauge(idx, lvup, from, to));
	}

	/// <summary>
	/// ゲージのアニメーションを再生します
	/// </summary>
	/// <returns></returns>
	IEnumerator LvUpGauge(int idx, int lvup, float from, float to)
	{
		// Each level-up fills the bar from 0 to 1 over gaugeTime and waits that long before the
		// next one.
		for (int i = 0; i < lvup; i++)
		{
			DOTween.To
			(
				n =>
				{
					ImgGauge[idx].fillAmount = n;
				},
				0,
				1,
				gaugeTime
			);

			yield return new WaitForSeconds(gaugeTime);
		}

		// from and to are on a 0 to 1000 scale, so to 250 gives a fill of 0.25. After any
		// level-up, the final tween starts from an empty bar instead of from.
		var fillTo = to / 1000f;
		var fillFrom = from / 1000f;

		if(lvup != 0)
		{
			fillFrom = 0;
		}

		DOTween.To
		(
			n =>
			{
				ImgGauge[idx].fillAmount = n;
			},
			fillFrom,
			fillTo,
			3
		);
	}
}
