/*
 * Each frame checks whether either tab button is disabled. While the parts tab button is disabled,
 * the vertical layout group is switched off and its inner children are placed by hand. While the
 * material tab button is disabled, the layout group is switched back on. Start finds the buttons
 * and the layout by child index, overriding any inspector values, so the hierarchy shape must
 * match.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class PartsFactoryLayout : MonoBehaviour {
  [SerializeField] private VerticalLayoutGroup vertical_layout_;
  [SerializeField] private GameObject parts_tab_obj_;
  [SerializeField] private GameObject material_tab_obj_;
  [SerializeField] private Button parts_tab_;
  [SerializeField] private Button material_tab_;


  // Use this for initialization
  public void Start() {
    parts_tab_ = parts_tab_obj_.transform.GetChild(0).GetComponent<Button>();
    material_tab_ = material_tab_obj_.transform.GetChild(0).GetComponent<Button>();

    // Found by the fixed child indices 5, 0 and 1; reordering the hierarchy breaks this lookup.
    vertical_layout_ = this.transform.GetChild(5).GetChild(0).GetChild(1).GetComponent<VerticalLayoutGroup>();
    this.UpdateAsObservable().Where(_ => !parts_tab_.enabled)
    .Subscribe(_ => {
      vertical_layout_.enabled = false;
      vertical_layout_.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 199);
      var count = vertical_layout_.transform.childCount;
      if(count > 2) {
        // The first and last children are skipped; for example, with 4 children, children 1 and 2
        // land at y 50 and -144, spaced 194 apart.
        for(int i = 1; i < count - 1; i++) {
          vertical_layout_.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(528, 92);
          vertical_layout_.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 50 - ((i - 1) * 194));
        }

      }

    });

    this.UpdateAsObservable().Where(_ => !material_tab_.enabled)
    .Subscribe(_ => {
      vertical_layout_.enabled = true;
    });

  }

}
