using UnityEngine;
using UniRx;

/// <summary>
/// Has no behaviour, because Start and Update are both empty.
/// </summary>
public class NewBehaviourScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
