/*
 * Button that shows one choice from a list of strings and reports the chosen index. With no title
 * set, each click steps to the next choice and wraps to 0 after the last one. With a title, a
 * single-selection popup opens, and its pick updates the text, the callbacks and _Selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionButton : ARBehaviour {
	string _Title;
	string[] _SelectionArr;
	Text _Text;
	System.Action<string> _OnRunStr;
	System.Action<int> _OnRunInt;
	int _Selected;
	private void Start() {
		_Text = GetComponentInChildren<Text>();
		GetComponentInChildren<Button>().SetOnClick(null, _ => {
			OnClick();
		}, false, false);
	}
	public void InitArray(string aTitle, string[] aSelectionArr, System.Action<int> aOnRunInt, int aSelected) {
		_OnRunInt = aOnRunInt;
		_Title = aTitle;
		_SelectionArr = aSelectionArr;
		_Selected = aSelected;
		// Start may not have found the Text yet, so the label is set once _Text is non-null.
		CoroutineMngr.WaitUntil(() => {
			return _Text;
		}, () => {
			_Text.text = aSelectionArr[aSelected];
		});
	}
	public void InitEnum<T>(string aTitle, T _obj, System.Action<int> aOnRunInt, int aSelected) {
		_OnRunInt = aOnRunInt;
		_Title = aTitle;
		_SelectionArr = _obj.GetEnumNamesArr();
		_Selected = aSelected;
		CoroutineMngr.WaitUntil(() => {
			return _Text;
		}, () => {
			_Text.text = _obj.DisplayName();
		});
	}
	void OnClick() {
		if (_Title == null) {
			// With 3 choices and _Selected at 2, the next index is 3 % 3 = 0.
			_Selected++;
			_Selected %= _SelectionArr.Length;
			_Text.text = _SelectionArr[_Selected];
			if (_OnRunStr != null)
				_OnRunStr(_SelectionArr[_Selected]);
			if (_OnRunInt != null)
				_OnRunInt(_Selected);
		} else
			PopUpMan.i.ShowSingleSelection(_Title, _SelectionArr, a => {
				_Text.text = _SelectionArr[a];
				if (_OnRunStr != null)
					_OnRunStr(_SelectionArr[a]);
				if (_OnRunInt != null)
					_OnRunInt(a);
				_Selected = a;
			}, _Selected);
	}
}
