/*
 * Sets the referenced image to the project's green color when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestImg : MonoBehaviour
{
	[SerializeField]
	private Image img;

	void Start ()
	{
		img.color = Def.Define.COLOR_GREEN;	
	}
	
	void Update ()
	{
	
	}
}
