/*
 * Shows the gear's rarity as a grade label, updating it every frame once the gear name component
 * has data.
 */
using DB;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class GreadText : MonoBehaviour {
  [SerializeField] private UISysMGearName gear_name_;
  [SerializeField] private Text text_;

  public void Start() {
    // A zero-delay Invoke still defers the setup rather than running it inside Start.
    Invoke("SetGeardText", 0f);
  }

  public void SetGeardText() {
    if(gear_name_ == null) return;
    this.UpdateAsObservable().Where(_ => gear_name_._data != null)
    .Subscribe(_ => {
      text_.text = "グレード " + gear_name_._data.rarity;
    });
  }

}
