/*
 * Holds the UI components bound to one data object and, whenever that data changes, calls
 * CheckAndUpdate on each registered UISysBase child in list order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// データ変更が行われたら呼ばれるクラスの形
/// ルート
/// データ変更が行われたら、保持しているUISysBaseで指定のUpdateUIを呼ぶ
/// </summary>
public class UISysRoot<T> : UISysData<T> where T : class
{
	public List<UISysBase<T>> _UIList = new List<UISysBase<T>>();

	public UISysRoot() { }

	public override void Dispose()
	{
		base.Dispose();
		// The list reference is dropped after the base cleanup runs.
		_UIList = null;
	}

	/// <summary>
	/// 継承先で条件を変えるためのメソッド
	/// </summary>
	public override bool Check()
	{
		return true;
	}

	public override void UpdateUI()
	{
		UpdateUIAll();
	}

	void UpdateUIAll()
	{
		for(int i = 0; i < _UIList.Count; i++)
		{
			_UIList[i].CheckAndUpdate();
		}
	}
}
