/*
 * At startup, collects the master gear-parts rows that share the popup's current part's gear id
 * and part type, notes whether any has variation 2, and fills the dropdown with three generation
 * captions. When the selection changes, the visible caption picks a version number for the popup.
 * That number is one higher when such a variation exists or for three listed part ids. The popup
 * is then asked to refresh through OnToggleVer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DB;

/// <summary>
/// 世代切り替えボタンクリック
/// </summary>
public class GenerationClic : MonoBehaviour {
  /// <summary>
  ///  世代選択プルダウンメニュー
  /// </summary>
  [SerializeField] private Dropdown dropdown;
  [SerializeField] private PartsFactoryPopupContents parts_factory_popup_;

  private DB.Master.m_gear_parts m_part_;
  private int gear_id_ = 0;
  private int parts_typ_;
  private bool custam_have_ = false;
  private bool greed_have_ = false;
  private List<DB.Master.m_gear_parts> parts_list_ = new List<DB.Master.m_gear_parts>();
  List<string> list = new List<string>();


  private void Start() {
    // Start reads the popup's current part, so _MParts must already be set when this component
    // starts.
    gear_id_ = parts_factory_popup_._MParts.gear_id;
    parts_typ_ = parts_factory_popup_._MParts.gear_parts_type;

    // 作成しようとしてるギアのパーツ情報を調べる
    parts_list_ = DB.Master.m_gear_parts.GetAll(false).FindAll((g) => g.gear_id == gear_id_ && g.gear_parts_type == parts_typ_);

    // If any matching row has variation 2, custam_have_ becomes true, which raises every version
    // chosen in OnValueChanged by one.
    for(int i = 0; i < parts_list_.Count; i++) {
      if(parts_list_[i].variation == 2) {
        custam_have_ = true;
      }
      if(parts_list_[i].id % 10 == 3) {
        greed_have_ = true;
      }
    }

    // 世代プルダウンメニューの設定
    if(dropdown) {
      dropdown.ClearOptions();
      list.Add("第一世代");
      list.Add("第二世代");
      list.Add("第三世代");

      dropdown.AddOptions(list);

      dropdown.value = 0;
    }
  }


  public void OnValueChanged(int value) {
    try {
      // The branches compare caption text, so captions must match those added in Start exactly;
      // for example "第二世代" gives _Ver 2, or 3 when custam_have_ is true.
      if(dropdown.captionText.text == "第一世代") {
        if(custam_have_ || parts_factory_popup_._MParts.id == 4000101 || parts_factory_popup_._MParts.id == 4010101 || parts_factory_popup_._MParts.id == 4020101) {
          parts_factory_popup_._Ver = 2;
        } else if(!custam_have_) {
          parts_factory_popup_._Ver = 1;
        }
      } else if(dropdown.captionText.text == "第二世代") {
        if(custam_have_ || parts_factory_popup_._MParts.id == 4000101 || parts_factory_popup_._MParts.id == 4010101 || parts_factory_popup_._MParts.id == 4020101) {
          parts_factory_popup_._Ver = 3;
        } else if(!custam_have_) {
          parts_factory_popup_._Ver = 2;
        }

      } else if(dropdown.captionText.text == "第三世代") {
        if(custam_have_ || parts_factory_popup_._MParts.id == 4000101 || parts_factory_popup_._MParts.id == 4010101 || parts_factory_popup_._MParts.id == 4020101) {
          parts_factory_popup_._Ver = 4;
        } else if(!custam_have_) {
          parts_factory_popup_._Ver = 3;
        }
      }

      // Runs even when no caption matched, in which case _Ver keeps its previous value.
      parts_factory_popup_.OnToggleVer();
    } catch { }
  }






}
