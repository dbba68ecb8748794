/*
 * Base for popup contents that register with the common UI manager on Awake and unregister when
 * destroyed. The default back action closes the last popup and then runs _OnExit if it is set.
 */
using System;
using UnityEngine;

public abstract class CommonUIPopupContents : MonoBehaviour, ICommmonUIState
{
	#region ICommmonUIState
	public virtual string _uiName { get { return this.GetType().ToString(); } }
	public abstract HeaderMode _headerMode { get; }
	public abstract bool _showSideMenu { get; }
	public abstract SideMenuCategory _sideMenuCategory { get; }
	public virtual Action _onClickBack { 
		get 
		{ 
			return () => 
			{ 
				PopUpMan.CloseLast(); 
				if(this._OnExit != null)
					this._OnExit();
			};
		} 
															}

	#endregion

	public Action _OnExit;
	protected virtual void Awake()
	{
		CommonUIMan.i.PushCommonUI(this);
	}

	protected virtual void OnDestroy()
	{
		CommonUIMan.RemoveCommonUI(this);
	}
}
