/*
 * Scene presenter for material storage. While loading, it fetches the quest clear list into
 * PopUpMan, and once loaded it shows the material list popup. Back always pushes HomeNew.
 */
using System;
using DB;

public class MaterialStorageScenePresenter : SceneBehaviour
{

	public override string _uiName
	{
		get
		{
			return "ストレージ";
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
			return SideMenuCategory.none;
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

	public override void LoadPreparation(object aArgument)
	{
		// One job is counted before the request and one done inside its callback, so the fetch's
		// completion is paired with this job.
		this._LoadJob++;
		GameApi.QuestClearlist(delegate (System.Collections.Generic.List<QuestInfo> xxx)
		{
			this._LoadJobDone++;
            SingletonBehaviour<PopUpMan>.i.QuestInfoList = xxx;
		}, null);
		base.LoadPreparation(aArgument);
	}

	public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
	{
		base.OnLoaded(aArgument, aOnFadeInDone);
		SingletonBehaviour<PopUpMan>.i.ShowMaterialList();
	}
}
