/*
 * Shows a grade label for a gear cell. After a zero-delay Invoke, if the cell has a gear, every
 * frame rewrites the text from its rarity.
 */
using DB;
using DB.Master;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class FactoryGreadText : MonoBehaviour
{
	[SerializeField]
	private Text gread_text_;

	[SerializeField]
	private GearCellView gear_cell_view_;

	public void Start()
	{
		// Zero-delay Invoke runs the check later, not inside Start.
		Invoke(nameof(SetGeardText), 0f);
	}

	public void SetGeardText()
	{
		if (!(gear_cell_view_._MGear == null))
		{
			ObservableExtensions.Subscribe(Observable.Where(this.UpdateAsObservable(), (Unit _) => !(gear_cell_view_._MGear == null)), delegate
			{
				gread_text_.text = "グレード " + gear_cell_view_._MGear.rarity;
			});
		}
	}
}
