/*
 * Base classes that bind the UISys text and active-state components to TUser data. Each user
 * display below derives from one of them.
 */
using UnityEngine;

/// <summary>
/// UISysTUser
/// UISysTUserRootから送られてくるデータの使い方を受け持つクラス
/// 必要なデータを選択したり、変形して使いやすい形にしたり、使う場所を決定したり
/// </summary>
public abstract class UISysTUserBase : UISysBase<TUser>
{
	protected UISysTUserBase() : base() { }
}


/// <summary>
/// データがnullならDisable、データがあるならEnableにするクラス
/// </summary>
public abstract class UISysTUserBaseSetActive : UISysBaseSetActive<TUser>
{
	protected UISysTUserBaseSetActive() : base() { }
}
