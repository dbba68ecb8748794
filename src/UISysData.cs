/*
 * Holds the widget's record and runs its refresh. Assigning _data clears the old value, stores the
 * new one and calls CheckAndUpdate. That method runs _OnCheck, then, if Check passes, _OnUpdate
 * followed by either the one-shot override or UpdateUI.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public abstract class UISysData<T> : UISysComponents where T : class
{
	protected T _Data;

	public Action _OnCheck = null;
	public Action _OnUpdate = null;
	public Action _OnUpdateOverrideOnce = null;

	public virtual void Despose()
	{
		base.Dispose();
		_Data = null;
		_OnCheck = null;
		_OnUpdate = null;
		_OnUpdateOverrideOnce = null;
	}

	public abstract bool Check();
	public abstract void UpdateUI();

    public void CheckAndUpdate()
	{
		if (_OnCheck != null)
		{
			_OnCheck();
		}

		if (Check())
		{
			if (_OnUpdate != null)
			{
				_OnUpdate();
			}

			if (_OnUpdateOverrideOnce != null)
			{
				_OnUpdateOverrideOnce();
			}
			else
			{
				UpdateUI();
			}
			// Cleared only when Check passed, so a one-shot set while data is missing waits for
			// the next successful pass.
			_OnUpdateOverrideOnce = null;
		}
	}

	public void Clear()
	{
		_Data = null;
	}

	public virtual T _data
	{
		get
		{
			return _Data;
		}
		set
		{
			Clear();
			_Data = value;
			CheckAndUpdate();
		}
	}
}
