/*
 * Holds four cameras layered from main scene to popups to the topmost effect layer, and sizes the
 * effect camera's viewport to a UI rect.
 */
using UnityEngine;

public class CameraMan : SingletonBehaviour<CameraMan>
{
	public Camera		_MainCam; // ゲーム内で使用
	public Camera		_PopupCam; // 上に重なるポップアップ
	public Camera		_PopupCamEx; // ポップアップ上に重なるポップアップ
	public Camera		_EffCam; // 常に最上部に表示

	/// <summary>
	/// エフェクトカメラの矩形を設定。
	/// </summary>
	public void SetEffCameraRect(RectTransform aRect)
	{
		// Treats the rect's position as its center, e.g. position (500,300) and size (200,100)
		// give a pixel rect from (400,250) that is 200 by 100.
		_EffCam.pixelRect = new Rect(aRect.position.ToVector2XY() - aRect.sizeDelta / 2.0f, aRect.sizeDelta);
	}
}
