/*
 * Editor-only layout: whenever OnValidate runs, child i is reset, then moved by i times _Pos,
 * scaled up by i times _Scale, and renamed to i.
 */
using UnityEngine;

/// <summary>
/// Pileで敷き詰めされているオブジェクトの位置調整をする（Folderで作成した小道あたりを想定）
/// </summary>
public class MapPile : MonoBehaviour
{
    public Vector3 _Pos;
    public Vector3 _Scale;

    void OnValidate()
    {
        int count = base.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform child = base.transform.GetChild(i);
            child.ResetLocalTransform();
            child.localPosition += this._Pos * i;
            child.localScale += this._Scale * i;
            child.name = i.ToString();
        }
    }
}
