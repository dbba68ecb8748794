using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gear's deck in the quest detail: its crew seats, the supporter seat, the buttons to change
/// the gear and to pick a supporter.
/// </summary>
public class Deck : MonoBehaviour
{
    public UISysTCharaRoot[] m_charaRootArry;
    public UISysTCharaRoot[] m_FrcharaRootArry;
    public ButtonInstantiater btnFrind;
    public Button btnFrindAs;
    public ButtonInstantiater btnChange;
    public TUser supportUser;
    // Whether the supporter's crew is one already aboard.
    public bool overlapping;
    public Action<int> onChangeGear;
    // A crew seat was tapped (its index).
    public Subject<int> OnClickChara = new Subject<int>();

    /// <summary>
    /// Shows the gear's crew; the friend button (btnFrind, or btnFrindAs) picks a supporter from the supporters' list, the
    /// change button opens the garage on this gear, whose choice goes to onChangeGear.
    /// </summary>
    public void Set(TGear aGear)
    {
        int index = Player.Instance.Gears.IndexOf(aGear);
        for (int i = 0; i < m_charaRootArry.Length; i++)
        {
            m_charaRootArry[i]._data = aGear.GetAttachedChara(i);
            var seat = m_charaRootArry[i].GetComponent<Button>();
            if (seat != null)
            {
                seat.SetOnClick(i, n => OnClickChara.OnNext((int)n));
            }
        }
        Action<object> pickSupporter = _ =>
        {
            var pop = SingletonBehaviour<PopUpMan>.i.ShowSupportListPopUp(supportUser);
            pop.OnClick.Subscribe(user =>
            {
                SetSupportUser(user, aGear);
                PopUpMan.CloseLast();
            }).AddTo(pop);
        };
        btnFrind._button.SetOnClick(pickSupporter);
        // The friend button as the tutorial highlights it.
        btnFrindAs.SetOnClick(pickSupporter);
        btnChange._button.SetOnClick(_ =>
        {
            SingletonBehaviour<PopUpMan>.i.GearGaragePop(index)._onChangeGear = gear =>
            {
                if (onChangeGear != null)
                {
                    onChangeGear(Player.Instance.Gears.IndexOf(gear));
                }
            };
        });
        SetSupportUser(supportUser, aGear);
    }

    /// <summary>
    /// The supporter and the crew it lends (shown in the supporter seat).
    /// </summary>
    public void SetSupportUser(TUser aUser, TGear aGear)
    {
        supportUser = aUser;
        TChara lent = aUser == null ? null : aUser._mainGearMainChara;
        for (int i = 0; i < m_FrcharaRootArry.Length; i++)
        {
            m_FrcharaRootArry[i]._data = i == 0 ? lent : null;
        }
        overlapping = false;
        for (int i = 0; lent != null && i < m_charaRootArry.Length; i++)
        {
            TChara aboard = aGear.GetAttachedChara(i);
            overlapping |= aboard != null && aboard.Id == lent.Id;
        }
    }
}
