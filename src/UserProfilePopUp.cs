using UnityEngine;

/// <summary>
/// The profile popup; i is the open one. camflag 1 asks the header to turn the upper popup
/// camera back on when the profile closes.
/// </summary>
public class UserProfilePopUp : MonoBehaviour
{
    public static UserProfilePopUp i;

    public int camflag;

    void Awake()
    {
        i = this;
    }

    void OnDestroy()
    {
        if (i == this)
        {
            i = null;
        }
    }
}
