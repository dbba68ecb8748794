/*
 * Scrolls the ground renderer's shared texture offset each frame while m_isScroll is true;
 * GroundScroll_Enemy uses a y speed of -1.5, which raises the offset's y by 1.5 per second.
 */
using UnityEngine;

public class OpeningProduction_FunctionInAnimation2 : MonoBehaviour
{
	[SerializeField]
	Renderer m_groundRenderer;

	[HideInInspector]
	Vector2 m_groundScrollSpeed = new Vector2(0.0f, -1.5f);

	/// <summary>
	/// Public, so other code can start or stop the scrolling directly without calling
	/// GroundScroll_Enemy.
	/// </summary>
	public bool m_isScroll = false;

	public void GroundScroll_Enemy()
	{
		m_groundScrollSpeed = new Vector2(0.0f, -1.5f);
		m_isScroll = true;
	}

	void Update()
	{
		if (m_isScroll)
		{
			Vector2 offset = new Vector2(Time.deltaTime * m_groundScrollSpeed.x, Time.deltaTime * m_groundScrollSpeed.y);
			m_groundRenderer.sharedMaterial.mainTextureOffset -= offset;
		}
	}
}
