/*
 * Each frame shows a text object while the parts tab is inactive and hides it while the parts tab
 * or bottom-icon tab is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

// タブ未選択の文字検知を行うクラス
public class UnselectedText : MonoBehaviour
{

    //未選択の時に出現する文字
    public GameObject unselected_text_;
    //パーツタブ
    public GameObject parts_obj_;
    //下段アイコンのタブ
    public GameObject txt_icon_bottom;

    /// <summary>
    /// 他に邪魔されないようにAwakeにしておく
    /// </summary>
    public void Awake()
    {
        // Overwrites the Inspector value with a child found by fixed indexes, so the hierarchy
        // must keep this layout.
        parts_obj_ = this.transform.GetChild(2).GetChild(0).GetChild(1).gameObject;

        //パーツ以外のタブのいづれかが選択されたら出現
        this.UpdateAsObservable().Where((_) => !parts_obj_.activeSelf)
                                 .Subscribe(_ => unselected_text_.SetActive(true));

        //パーツと下段アイコン以外のタブが遷移した時非表示
        this.UpdateAsObservable().Where((_) => parts_obj_.activeSelf
                                            || txt_icon_bottom.activeSelf == true)
                                 .Subscribe(_ => unselected_text_.SetActive(false));
    }
}
