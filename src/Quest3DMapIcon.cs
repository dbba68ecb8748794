/*
 * Holds the icon renderers that MapPoint shows one at a time, indexed by its status value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Quest3DMapIcon : MonoBehaviour
{
	public Renderer[] 	glasses;
}
