using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scroll view of the login bonus days: SetPosition scrolls it so the cell at a 0-based index
/// is in view.
/// </summary>
public class LoginScroller : MonoBehaviour
{
    [SerializeField]
    private ScrollRect _scrollRect;

    public void SetPosition(int aIndex)
    {
        int lCount = _scrollRect.content != null ? _scrollRect.content.childCount : 0;
        _scrollRect.horizontalNormalizedPosition = lCount > 1 ? Mathf.Clamp01((float)aIndex / (lCount - 1)) : 0f;
    }
}
