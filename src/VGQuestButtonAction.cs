/*
 * Hooks debug logs onto the extended button's normal click and onto its long-press event; the
 * required component ensures GetComponent finds the button.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(VGQuestButtonExtension))]
public class VGQuestButtonAction : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        VGQuestButtonExtension button = GetComponent<VGQuestButtonExtension>();

        // 通常のクリック時の処理
        button.onClick.AddListener(() =>
        {
            Debug.Log("Click");
        });

        // 長押し時の処理は第2引数(property)の設定を変えればUI上から定義可能
        button._OnLongPress.AddListener(() =>
        {
            Debug.Log("LongPress!!");
        });
    }

}
