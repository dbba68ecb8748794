/*
 * Scene presenter for the item store. It uses the common header and puts the side menu on the shop
 * category, Back always pushes HomeNew, and Start opens the item store popup.
 */
using System;
using UnityEngine;

public class ItemStoreScenePresenter : SceneBehaviour
{
	public override string _uiName
	{
		get
		{
			return "アイテムストア";
		}
	}

	public override HeaderMode _headerMode
	{
		get
		{
			return HeaderMode.common;
		}
	}

	public override bool _showSideMenu
	{
		get
		{
			return true;
		}
	}

	public override SideMenuCategory _sideMenuCategory
	{
		get
		{
			return SideMenuCategory.shop;
		}
	}

	public override Action _onClickBack
	{
		get
		{
			return delegate
			{
				SceneMan.Push("HomeNew", null, true, true);
			};
		}
	}

	private void Start()
	{
		SingletonBehaviour<PopUpMan>.i.ShowItemStore();
	}
}
