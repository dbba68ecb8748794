/*
 * Initialize wires two buttons that each close the topmost popup first. One then shows the
 * player's own profile, and the other instantiates the friend popup prefab from Resources.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class ProfilePopUpContent : MonoBehaviour
{
	[SerializeField]
	Button 		btn_ProfileButton;

	[SerializeField]
	Button 		btnFriend;

	public void Initialize () {

		btn_ProfileButton.SetOnClick(null, (_) =>
		{
			PopUpMan.CloseLast();

			SingletonBehaviour<PopUpMan>.i.ShowUserProfile(Player.Instance, null);
		}, false,false);
		btnFriend.SetOnClick(null, (_) =>
		{
			PopUpMan.CloseLast();


			var fp = UnityEngine.Resources.Load<GameObject>("Friend/FriendPopUp");
			Instantiate(fp);
		}, false, false);
	}
}
