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
    /// Shows aMessage at aPosition for aSeconds and returns the notice node.
    /// </summary>
    public GameObject ShowNotice(PositionType aPosition, string aMessage, float aSeconds)
    {
        var lNode = new GameObject("Notice" + aPosition, typeof(RectTransform));
        lNode.transform.SetParent(transform, false);
        lNode.AddComponent<Text>().text = aMessage;
        Destroy(lNode, aSeconds);
        return lNode;
    }
}
