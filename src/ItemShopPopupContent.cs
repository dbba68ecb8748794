using UnityEngine;

/// <summary>
/// The store popup's content; i is the open one, if any.
/// </summary>
public class ItemShopPopupContent : MonoBehaviour
{
    public static ItemShopPopupContent i;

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
