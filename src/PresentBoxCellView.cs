using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EnhancedUI.EnhancedScroller;

public class PresentBoxCellView : EnhancedScrollerCellView
{
	public int _id;
	public Text _num;
	public Text _date;
	public Text _description;

	private Button _btnHoge;
	
	/// <summary>
	/// Expects a PresentBoxData; any other type makes the cast throw.
	/// </summary>
	public void SetData(object data)
	{
		PresentBoxData info =(PresentBoxData)data;

		Debug.Log("sdfsdfds");
	}
	
}
