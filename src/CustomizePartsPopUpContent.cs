/*
 * Sets up the click handlers of four buttons on a popup panel when Initialize is called. Two of
 * them push a scene by name, "CustomizePartsMerge" or "PartsList". The other two get handlers with
 * empty bodies, so clicking them does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizePartsPopUpContent : MonoBehaviour
{
    [SerializeField]
    private Button btn_materialMixButton;
    [SerializeField]
    private Button btn_partsMergeButton;
    [SerializeField]
    private Button btn_haveMaterialList;
    [SerializeField]
    private Button btn_havePartsList;

    public void Initialize()
    {
        btn_materialMixButton.SetOnClick(_ =>
        {// パーツ合成ボタン
        });
        btn_partsMergeButton.SetOnClick(_ =>
        {// パーツマージボタン
            SceneMan.Push("CustomizePartsMerge");
        });
        btn_haveMaterialList.SetOnClick(_ =>
        {// 素材所持リストボタン
        });
        btn_havePartsList.SetOnClick(_ =>
        {// パーツ所持リストボタン
            SceneMan.Push("PartsList");
        });
    }
}
