using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of a gacha's latest draws on its panel: the crew's icon, who drew it and when.
/// </summary>
public class GachaHistoryNode : MonoBehaviour
{
    [SerializeField]
    Image _charaIcon;
    [SerializeField]
    Text _userName;
    [SerializeField]
    Text _time;

    public void Initialize(int aCharaId, string aUserName, long aTime)
    {
        SingletonBehaviour<ResourceMan>.i.SetCharaIcon(aCharaId, _charaIcon);
        _userName.text = aUserName;
        _time.text = Util.UnixTime.FromUnixTime(aTime).ToString("MM/dd HH:mm");
    }
}
