using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile popup; i is the open one. camflag 1 asks the header to turn the upper popup
/// camera back on when the profile closes. It shows a user's name, level, id and guild; the
/// player's own profile also offers the rename and the profile menu (ProfilePopUpContent).
/// </summary>
public class UserProfilePopUp : MonoBehaviour
{
    public static UserProfilePopUp i;

    public int camflag;

    [SerializeField] private Text _txtName;
    [SerializeField] private Text _txtLv;
    [SerializeField] private Text _txtId;
    [SerializeField] private Text _txtGuildName;
    [SerializeField] private Button _btnRename;
    [SerializeField] private ProfilePopUpContent _menu;
    [SerializeField] private Button _btnClose;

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

    public void Set(TUser aUser)
    {
        _btnClose.SetOnClick(null, _ => GetComponent<PopUpBase>().Close(0.2f));
        _txtName.text = aUser.Name;
        _txtLv.text = aUser.Lv.Value.ToString();
        _txtId.text = aUser.uid.ToString();
        _txtGuildName.text = aUser.guild_name;
        bool lMine = aUser.uid == Player.Instance.uid;
        _btnRename.gameObject.SetActive(lMine);
        _menu.gameObject.SetActive(lMine);
        if (lMine)
        {
            _menu.Initialize();
            _btnRename.SetOnClick(null, _ => OpenRename());
        }
    }

    /// <summary>
    /// The rename popup (PopupChangeNameContent); a new name shows here and closes it.
    /// </summary>
    void OpenRename()
    {
        CommonPopUp lPop = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
        lPop.SetTitle("名前変更");
        lPop.SetContent("popup/PopupChangeNameContent").GetComponent<PopupChangeNameContent>()._onNameChange = aName =>
        {
            _txtName.text = aName;
            lPop.Close(0.2f);
        };
        lPop.AddButton(PopUpBase.PopUpButtonType.Close, () => lPop.Close(0.2f), null, false);
    }
}
