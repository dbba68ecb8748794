/*
 * Logs the hierarchy path of this object each time it is enabled or disabled.
 */
using UnityEngine;

public class OnEnableDisableLog : MonoBehaviour
{
    void OnEnable()
    {
        Debug.Log("OnEnable() at " + this.transform.GetHierarchyPath());
    }

    void OnDisable()
    {
        Debug.Log("OnDisable() at " + this.transform.GetHierarchyPath());
    }
}
