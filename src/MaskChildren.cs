/*
 * Gives the Image on this object and every MaskableGraphic below it their own material copies and
 * writes the same _MaskId into their "_ref" property, pairing this mask with the graphics it
 * affects.
 */
using UnityEngine;
using UnityEngine.UI;
using RM;

[RequireComponent(typeof(Mask))]
[RequireComponent(typeof(Image))]
public class MaskChildren : EditorUpdateBehaviour
{
	/// <summary>
	/// マスク対象の適用色用マテリアル
	/// 基本的に完全透明な色を設定
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("_Mask")]
	public Material _MatMask;

	/// <summary>
	/// マスク内の適用色用マテリアル
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("_Masked")]
	public Material _MatMasked;

	/// <summary>
	/// 識別番号 
	/// プロパティ"_ref"の値を変更することでマスクの識別を行う
	/// </summary>
	public int _MaskId;

	/// <summary>
	/// Each component works on its own copies, so the SetInt calls in SetMat change only this
	/// mask's materials and not the shared assets.
	/// </summary>
	private void Awake()
	{
		// マテリアルはInstantiateで複製を行わないと警告が出る
		_MatMask = Instantiate(_MatMask);
		_MatMasked = Instantiate(_MatMasked);
	}

	/// <summary>
	/// 任意のマスクがかかるように設定を加える。
	/// </summary>
	private void SetMat()
	{
		// マスク対象自身は通常表示
		_image.material = _MatMask;
		// Both materials get the same id, so the mask and its children share one identifier.
		_MatMask.SetInt("_ref", _MaskId);
		_MatMasked.SetInt("_ref", _MaskId);

		var list = gameObject.GetComponentsInChildrenExcludeMySelfList<MaskableGraphic>();
		foreach (MaskableGraphic child in list)
		{
			child.material = _MatMasked;
		}
	}
}
