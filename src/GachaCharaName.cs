using System.Collections.Generic;
using DB.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The names under the draw performance's cards, one text a card slot.
/// </summary>
public class GachaCharaName : MonoBehaviour
{
    [SerializeField]
    Text[] _names;

    static GachaCharaName Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Every drawn crew's name.
    /// </summary>
    public static void CharaName(List<GameApi.ViewChara> aList)
    {
        for (int i = 0; i < aList.Count; i++)
        {
            CharaName(aList, i);
        }
    }

    /// <summary>
    /// The name of the crew on card aNum.
    /// </summary>
    public static void CharaName(List<GameApi.ViewChara> aList, int aNum)
    {
        if (Instance == null || aNum >= Instance._names.Length)
        {
            return;
        }
        var chara = MasterBase<m_character>.FindIgnoreNull(x => x.id == aList[aNum].Id);
        Instance._names[aNum].text = chara != null ? chara.name : string.Empty;
    }
}
