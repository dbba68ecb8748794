/*
 * Places a tutorial finger pointer. It is created from a Resources prefab under a given parent,
 * rotated to the requested direction and moved to the matching edge of the parent. Its scale is
 * then normalised against the tutorial mask canvas.
 */
using UnityEngine;

public class TutorialFinger : MonoBehaviour
{
	public enum Direction
	{
		/// <summary>
		/// None means no pointer or bubble is shown. Callers test for it before creating either.
		/// </summary>
		None = 0,
		Up = 1,
		Down = 2,
		Left = 3,
		Right = 4
	}

	[HideInInspector]
	public RectTransform m_parentRect;

	[HideInInspector]
	public RectTransform m_fingerRect;

	[HideInInspector]
	public TutorialFinger.Direction m_fingerPos;

	public TutorialFukidashi m_fukidashiCls;

	private void OnDestroy()
	{
		this.m_parentRect = null;
		this.m_fingerRect = null;
		this.m_fukidashiCls = null;
	}

	public static TutorialFinger ShowFinger(Transform parent, Direction fingerPos, Vector2 fingerOffset)
	{
		// The prefab is loaded on every call, and the instance becomes a child of parent.
		GameObject gameObject = Object.Instantiate(TutorialFinger.GetFingerPrefab(), parent);
		TutorialFinger component = gameObject.GetComponent<TutorialFinger>();
		component.m_parentRect = parent.GetComponent<RectTransform>();
		component.m_fingerRect = gameObject.GetComponent<RectTransform>();
		component.m_fingerPos = fingerPos;
		component.SetFingerPos(fingerOffset);
		return component;
	}

	private void SetFingerPos(Vector2 offset)
	{
		// Each direction puts the finger on the opposite edge of the parent, pointing inward. For
		// a parent 200 high, a prefab at (0,0) and an offset of (10,0), Up gives (10,-100) and
		// Down gives (10,100) rotated 180 degrees. None leaves the position untouched.
		switch (this.m_fingerPos)
		{
			case TutorialFinger.Direction.Up:
				{
					this.m_fingerRect.localScale = new Vector3(1f, 1f, 1f);
					this.m_fingerRect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					this.m_fingerRect.anchoredPosition = new Vector2(this.m_fingerRect.anchoredPosition.x + offset.x, this.m_fingerRect.anchoredPosition.y - this.m_parentRect.sizeDelta.y / 2f + offset.y);
					break;
				}
			case TutorialFinger.Direction.Down:
				{
					this.m_fingerRect.localScale = new Vector3(1f, 1f, 1f);
					this.m_fingerRect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
					this.m_fingerRect.anchoredPosition = new Vector2(this.m_fingerRect.anchoredPosition.x + offset.x, this.m_fingerRect.anchoredPosition.y + this.m_parentRect.sizeDelta.y / 2f + offset.y);
					break;
				}
			case TutorialFinger.Direction.Left:
				{
					// Left mirrors the finger horizontally before rotating it.
					this.m_fingerRect.localScale = new Vector3(-1f, 1f, 1f);
					this.m_fingerRect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
					this.m_fingerRect.anchoredPosition = new Vector2(this.m_fingerRect.anchoredPosition.x + this.m_parentRect.sizeDelta.x / 2f + offset.x, this.m_fingerRect.anchoredPosition.y + offset.y);
					break;
				}
			case TutorialFinger.Direction.Right:
				{
					this.m_fingerRect.localScale = new Vector3(1f, 1f, 1f);
					this.m_fingerRect.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 270f));
					this.m_fingerRect.anchoredPosition = new Vector2(this.m_fingerRect.anchoredPosition.x - this.m_parentRect.sizeDelta.x / 2f + offset.x, this.m_fingerRect.anchoredPosition.y + offset.y);
					break;
				}
		}
		if (AutoInstanceSingleton<TutorialButtonMask>.i.maskCanvas)
		{
			Transform parent = this.m_fingerRect.parent;
			// SetParent keeps world transforms by default. Setting scale 1 under the mask canvas
			// and moving back makes the world scale match the canvas, replacing the scale set
			// above, Left's flip included.
			this.m_fingerRect.SetParent(AutoInstanceSingleton<TutorialButtonMask>.i.maskCanvas.transform);
			this.m_fingerRect.localScale = new Vector3(1f, 1f, 1f);
			this.m_fingerRect.SetParent(parent);
		}
	}

	public void DestroyFinger()
	{
		// Removes the finger immediately rather than at the end of the frame.
		Object.DestroyImmediate(base.gameObject);
	}

	private static GameObject GetFingerPrefab()
	{
		string path = "Tutorial/TutorialFinger";
		return Resources.Load<GameObject>(path);
	}
}
