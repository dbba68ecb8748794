using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short notices over the screen: a text node under this manager, removed after its time.
/// </summary>
public class SystemNoticeManager : SingletonBehaviour<SystemNoticeManager>
{
    public enum PositionType
    {
        Center,
    }

    /// <summary>
    /// Shows aMessage at aPosition for aSeconds and returns the notice node; with aKeep it stays
    /// until HideNotice.
    /// </summary>
    public GameObject ShowNotice(PositionType aPosition, string aMessage, float aSeconds, bool aKeep = false)
    {
        var lNode = new GameObject("Notice" + aPosition, typeof(RectTransform));
        lNode.transform.SetParent(transform, false);
        lNode.AddComponent<Text>().text = aMessage;
        if (!aKeep)
        {
            Destroy(lNode, aSeconds);
        }
        return lNode;
    }

    public void HideNotice(GameObject aNode)
    {
        Destroy(aNode);
    }
}
