/*
 * Cell view that shows a gear as a 3D model, or an expedition marker when the gear is on
 * expedition, or a text label when there is no gear. Each SetData call destroys the previous model
 * first, so a reused cell never holds two.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class Gear3DCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Text _text;
	[SerializeField]
	private GameObject _expedtion;
	private GameObject _model;

	public void SetData(TGear gear = null)
    {
		if (_model)
		{
			DestroyImmediate(_model);
		}

		_expedtion.SetActive(false);
		// The text label shows only for an empty slot.
		_text.gameObject.SetActive(gear == null);

		if (gear != null)
		{
            if (gear.is_expedition == false)
            {
                // Loads the gear with its parts variations and removes every WheelRotate component
                // from the loaded object.
                _model = ResourceMan.i.GetGearModelNoCombine(gear, gear._partsVariationArr, "UI3D", delegate(GameObject go)
                {
                    for (int i = 0; i < go.GetComponentsInChildren<WheelRotate>(true).Length; ++i)
                    {
                        Destroy(go.GetComponentsInChildren<WheelRotate>(true)[i]);
                    }
                });
                _model.transform.parent = transform;
                _model.transform.ResetLocalTransform();
                // Fixed placement for the cell: moved down 483 units, turned 180 degrees and
                // scaled 90 times.
                _model.transform.SetLocalPositionY(-483.0f);
                _model.transform.SetLocalEulerAnglesY(180.0f);
                _model.transform.SetLocalScale(90.0f, 90.0f, 90.0f);
            }
            else
            {
                _expedtion.SetActive(true);
            }
        }
    }
}
