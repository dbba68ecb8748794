using UnityEngine;

/// <summary>
/// The content of the gear garage popup (PopUpMan.GearGaragePop). i is the one open last.
/// </summary>
public class GearGaragePopUpContent : MonoBehaviour
{
    public static GearGaragePopUpContent i;

    void Awake()
    {
        i = this;
    }
}
