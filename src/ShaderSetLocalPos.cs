/*
 * Copies this object's local position into the material's localPosition property every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class ShaderSetLocalPos : MonoBehaviour {

	[SerializeField]
	private Material mat;

	void Update()
	{
		mat.SetVector("localPosition", transform.localPosition);
	}


}
