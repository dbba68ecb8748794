/*
 * Lets one object act as two roots. Setting _data first pushes a value derived by GetData to a
 * sibling UISysRoot<T3> component, then this root takes the value itself.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ルートを拡張して別のルートを持てるようにしたクラス
/// 一つのオブジェクトに2つのルート機能を持たせる
/// </summary>
public abstract class UISysTRoot<T, T2, T3> : UISysRoot<T> 
	where T : class 
	where T2 : UISysRoot<T3> 
	where T3 : class
{
	bool _Init = false;
	T2 _UISysMRoot;

	/// <summary>
	/// この関数で受け取った情報をT2のデータとして渡す
	/// </summary>
	protected abstract T3 GetData(T aVal);

	protected UISysTRoot() : base() { }

	public override void Dispose()
	{
		base.Dispose();
		_UISysMRoot = null;
	}

	T3 GetDataInternal(T aVal)
	{
		// Null is forwarded as null without calling GetData, so overrides never receive null.
		if (aVal == null)
		{
			return null;
		}
		else
		{
			return GetData(aVal);
		}
	}

	public override T _data
	{
		set
		{
			// The sibling is looked up once, on the first assignment, and then cached. If none is
			// found, the null check skips forwarding.
			if (!_Init)
			{
				_UISysMRoot = GetComponent<T2>();
				_Init = true;
			}

			if (_UISysMRoot)
			{
				_UISysMRoot._data = GetDataInternal(value);
			}
			base._data = value;
		}
	}
}
