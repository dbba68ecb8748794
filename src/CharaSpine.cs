/*
 * When destroyed, detaches from its parent, survives scene loads and deactivates.
 */
using UnityEngine;

public class CharaSpine : MonoBehaviour
{
	void OnDestroy()
	{
		transform.parent = null;
		DontDestroyOnLoad(gameObject);
		transform.gameObject.SetActive(false);
	}
}
