using UnityEngine;

/// <summary>
/// Placeholder component: Start and Update are empty, so attaching it changes nothing at runtime.
/// </summary>
public class VGQuestAttributePool : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
