/*
 * Hides its own GameObject on the first frame in which the watched image's red channel drops below
 * 1.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;

public class GreadConfirmation : MonoBehaviour {
  [SerializeField] private Image image_;
  // Use this for initialization
  public void Awake() {
    this.UpdateAsObservable().Where(_ => image_.color.r < 1)
    .Subscribe(_ => {
      // Once the object is inactive, Update no longer fires, so the check stops.
      gameObject.SetActive(false);
    });

  }
}
