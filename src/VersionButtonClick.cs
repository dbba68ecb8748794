/*
 * Each frame while the parts cell holds data, checks its variation list and enables the version
 * button only when both a variation-1 and a qualifying variation-2 entry exist, greying the label
 * otherwise. Clicking steps the cell's nextVer index, swaps the cell's data for the variation at
 * that index and asks the gear factory presenter to refresh its status. In the parts exchange
 * views the object deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class VersionButtonClick : MonoBehaviour
{

    [SerializeField] Button version_button_;      //バージョン切り替えボタン
    [SerializeField] PartsCell parts_cell_;       //パーツセルのスクリプト
    [SerializeField] Button pats_cell_button_;    //パーツボタン
    [SerializeField] bool Normal,Castem;         //バージョン有無を取得
    [SerializeField] string parent_name_;         
    [SerializeField] Text button_text_;           //バージョン切り替えボタン中の名前テキスト

    public void Awake()
    {
        //バージョンを検知する
        this.UpdateAsObservable().Where(_ => parts_cell_._MPartsRoot._data != null)
                                 .Subscribe(_ => {
                                     GetList();
                                 });

        parent_name_ = transform.root.gameObject.name;   //親オブジェクト名取得
        
        //パーツ交換UIにいる時
        if ("PartsCellView(Clone)" == parent_name_ || transform.root.gameObject.name == "PartsFactory")
        {
            this.gameObject.SetActive(false);
        }
    }

    private int version_count_ = 1;

    //ボタンクリック時、次のバージョンに切り替える
    public void ClickButton()
    {
        parts_cell_.nextVer++;

        // With version_count_ at 1 the index cycles 0, 1, 0: from 1 it becomes 2, exceeds 1 and
        // wraps to 0.
        if (parts_cell_.nextVer > version_count_ )
        {
            parts_cell_.nextVer = 0;
        }

        //パーツのIDを入れ替える処理
        parts_cell_._MPartsRoot._data = parts_cell_._MPartsRoot._data._variationPartsList[parts_cell_.nextVer];    //パーツデータを入れ替える
        GearFactoryScenePresenter.i.UpdateGearStatus();

    }

    //バリエーションの数を取得、通常と防衛の数が1以上なら配置
    public void GetList()
    {
        Normal = false;
        Castem = false;

        for (int i = 0;i < parts_cell_._MPartsRoot._data._variationPartsList.Count; i++)
        {
            //通常があるか
            if (parts_cell_._MPartsRoot._data._variationPartsList[i].variation == 1)
            {
                Normal = true;
            }
            //防衛があるか
            if (parts_cell_._MPartsRoot._data._variationPartsList[i].variation == 2
                && parts_cell_._MPartsRoot._data._variationPartsList[i].id != 4000102
                && parts_cell_._MPartsRoot._data._variationPartsList[i].id != 4010102
                && parts_cell_._MPartsRoot._data._variationPartsList[i].id != 4020102)
            {
                Castem = true;
            }
        }

        //Normal と Castem が存在したらボタン表示
        if (Normal && Castem)
        {
            InvalidButton(true);
        }
        else
        {
            InvalidButton(false);
        }
    }

    //防衛カスタムが含まれるかどうか
    public void InvalidButton(bool boolean_)
    {
        gameObject.GetComponent<Button>().interactable = boolean_;
        button_text_ = gameObject.transform.GetChild(0).GetComponent<Text>();

        if (boolean_)
        {
            button_text_.color = new Color(1, 1, 1);
        }
        else if (!boolean_)
        {
            button_text_.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

}
