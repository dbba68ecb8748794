/*
 * Sets up a name-entry panel: Awake links the UserNameInputCheck on the same object to the OK
 * button's text and hides the random-name button, and Start fills the field with the player's
 * current name and makes that button fetch a random name into it.
 */
using UnityEngine;

public class ComicProduction_InputName : MonoBehaviour
{
    UserNameInputCheck inputCheckCls;

    [SerializeField]
    ButtonInstantiater m_randomButton;
    [SerializeField]
    ButtonInstantiater m_okButton;

    void Awake()
    {
        inputCheckCls = GetComponent<UserNameInputCheck>();
        inputCheckCls.m_infomationText = m_okButton._text;
        m_randomButton.gameObject.SetActive(false);
    }

    void Start()
    {
        inputCheckCls.Initialize(Player.Instance.Name);
        m_randomButton._button.SetOnClick(_ =>
        {
            GameApi.GetRandomUserName(name2 =>
           {
               inputCheckCls.SetText(name2);
           }, error2 =>
           {

           });
        });
    }
}
