/*
 * Holds serialized references to two level labels and a lazily cached UISysMCharaBase taken from
 * the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceLVLock : MonoBehaviour
{
    [SerializeField , Header("レベル10")]
    private Text mText_10;
    [SerializeField, Header("レベル50")]
    private Text mText_50;

    UISysMCharaBase _UISysMCharaBase;

    UISysMCharaBase _uiSysMCharaBase
    {
        get
        {
            // GetComponent runs only while the cache is empty or destroyed.
            if (!_UISysMCharaBase)
            {
                _UISysMCharaBase = GetComponent<UISysMCharaBase>();
            }

            return _UISysMCharaBase;
        }
    }
}
