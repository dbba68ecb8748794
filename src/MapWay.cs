using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component runs nothing and holds no state.
/// </summary>
public class MapWay : MonoBehaviour
{
  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }
}
