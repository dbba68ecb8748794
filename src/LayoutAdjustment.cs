/*
 * Every frame that the active scene is named "GearFactory", sets the attached LayoutElement's
 * minimum height to 92.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class LayoutAdjustment : MonoBehaviour {
  private LayoutElement layout_element_;

  // Use this for initialization
  void Start() {
    layout_element_ = GetComponent<LayoutElement>();
    this.UpdateAsObservable().Where(_ => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GearFactory")
      .Subscribe(_ => {
        layout_element_.minHeight = 92;
      });
  }
}
