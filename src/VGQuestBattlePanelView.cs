using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds the image and button references VGQuestBattlePanel fills for one entry.
/// </summary>
public class VGQuestBattlePanelView : MonoBehaviour
{
    public Image _imgBg;
    public Image _imgIcon;
    public Image _imgHp;
    public Button _btnIcon;
}
