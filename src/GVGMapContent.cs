using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One area's GvG pin and guild names on the world map (GVGMapMan fills it).
/// </summary>
public class GVGMapContent : MonoBehaviour
{
    public int _areaId;
    public Button _btnGuildNameArea;
    public Button _btnPin;
    public Image _imgPin;
    public Text _txtOwner;
    public Text _txtChallenger;
    public GameApi.TGuildDetail _owner;
    public GameApi.TGuildDetail _challe;

    /// <summary>
    /// Hides the pin and forgets the guilds shown.
    /// </summary>
    public void Init()
    {
        _btnPin.gameObject.SetActive(false);
        _owner = null;
        _challe = null;
        _txtOwner.text = string.Empty;
        _txtChallenger.text = string.Empty;
    }

    public void SetSprite(Sprite aPin)
    {
        _imgPin.sprite = aPin;
        _btnPin.gameObject.SetActive(true);
    }

    public void SetInfo(GameApi.TGuildDetail aOwner)
    {
        _owner = aOwner;
        _txtOwner.text = aOwner != null ? aOwner.name : string.Empty;
    }

    public void SetInfo(GameApi.TGuildDetail aOwner, Sprite aPin)
    {
        SetInfo(aOwner);
        SetSprite(aPin);
    }

    /// <summary>
    /// The two guilds of the area's battle; isOwner says whether the first one holds the area.
    /// </summary>
    public void SetInfo(GameApi.TGuildDetail aFirst, GameApi.TGuildDetail aSecond, bool isOwner)
    {
        SetInfo(aFirst);
        _challe = aSecond;
        _txtChallenger.text = aSecond != null ? aSecond.name : string.Empty;
    }
}
