/*
 * Drives a shop purchase popup for one shop item. Init opens the window, fills it through SetData,
 * and wires the buy and cancel buttons. Update then reads the slider every frame to work out the
 * purchase count, the cost and whether the player can afford it, and keeps _buyFlag current for
 * the buy handler. Only while it is set does the buy handler call GameApi.ShopBuy. The scroller
 * delegate methods list the item's detail rows, which SetData loads into _itemDetail.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using System.Collections.Generic;
using System;
using UniRx;
using System.Text;
using DB.Master;

public class BuyPopUp : MonoBehaviour, IEnhancedScrollerDelegate
{
	[SerializeField]
	private RectTransform _rectWindow;
    [SerializeField]
    private CanvasGroup _canvasBuy;

    [SerializeField]
    private Button _btnBuy;
    [SerializeField]
    private Button _btnCancel;

    //アイコン＋処理
    [SerializeField]
    private Button _btnM;
    [SerializeField]
    private Button _btnP;

    [SerializeField]
    private Image _imgIcon;
    [SerializeField]
    private Image _imgReqIcon;

    [SerializeField]
    private Text _txtName;
    [SerializeField]
    private Text _txtLimit;
    [SerializeField]
    private Text _txtLimitTime;
    [SerializeField]
    private Text _txtLimitCount;
    [SerializeField]
    private Text _txtDescription;
    [SerializeField]
    private Text _txtReqName;
    [SerializeField]
    private Text _txtReqNeceNum;
    [SerializeField]
    private Text _txtReqHaveNum;
    [SerializeField]
    private Text _txtReqHaveAfterNum;
    [SerializeField]
    private Text _txtBuy;
    [SerializeField]
    private Text _txtMin;
    [SerializeField]
    private Text _txtMax;

    [SerializeField]
    public Slider _BuySlider;

    [SerializeField]
    private EnhancedScroller _scroller;
    [SerializeField]
    private EnhancedScrollerCellView _itemCellView;

    //アイテム詳細の中身用
    [SerializeField]
    private int _scrollerSize;

    /// <summary>
    /// Amount of the required currency or item the player holds, parsed once in SetData from the
    /// "have" text.
    /// </summary>
    private int _haveNum;
    /// <summary>
    /// Total cost for the current slider count, recomputed in Update.
    /// </summary>
    private int _neceNum;
    /// <summary>
    /// Per-unit cost taken from data.quantity; Update multiplies it by the purchase count.
    /// </summary>
    private int _Quaty;
	
	/// <summary>
	/// Purchase count sent to ShopBuy, from the slider value rounded up each frame.
	/// </summary>
	public int _Buyvalue;
	/// <summary>
	/// True only when _haveNum covers _neceNum; the buy button ignores clicks while it is false.
	/// </summary>
	private bool _buyFlag;

    /// <summary>
    /// Zero scale hides the window before Open tweens it in, and is the scale Close snaps it to.
    /// </summary>
    private Vector3 _startScale = new Vector3(0, 0, 0);
    private Vector3 _endScale = new Vector3(1, 1, 1);
    private float _tweenTime = 0.25f;

    private List<DB.Master.m_shop_item_detail> _itemDetail = new List<DB.Master.m_shop_item_detail>();
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Must run before the popup is used, since it sets the scroller delegate and the purchase
    /// state. buySuccess runs after the server confirms the purchase and before the confirmation
    /// popup opens.
    /// </summary>
    public void Init(DB.Master.m_shop_item data, ShopHistory shopHistory, System.Action buySuccess = null)
    {
        _scroller.Delegate = this;
        Open();

        SetData(data, shopHistory);

        _btnBuy.SetOnClick(null, obj =>
        {
            if(_buyFlag)
            {
                GameApi.ShopBuy(data.id, _Buyvalue,
                    delegate {    
                        // A limit_count of 0 means no purchase limit, so only limited items add to
                        // the history count. For example, a count of 2 with _Buyvalue 3 becomes 5.
                        if (data.limit_count != 0)
                        {
                            shopHistory.count += _Buyvalue;
                        }
                    if (buySuccess != null)    
						{
						buySuccess();	
						}
						
					SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                        "インフォメーション"
                        , "上記アイテムを購入いたしました。\nプレゼントボックスに送られます"
                        , "とじる"
                        , delegate (PopUpBase _pop)
                        {
                            // Closing from the confirmation popup closes both it and this buy
                            // window.
                            Close();
                            _pop.Close();
                        }
                        , null, null
                        , false
                        , PopUpMan.ConfirmationPopupSize.SMALL
                        , 0);
                }
                    ,null
                    );
            }
        });
        _btnCancel.SetOnClick(null, obj =>
        {
            Close();
        });
    }

    private void SetData(DB.Master.m_shop_item data, ShopHistory shopHistory)
    {
        _imgIcon.sprite = ResourceMan.i.GetIconSprite(data.icon_url);
        _txtName.text = data.name;
        _txtDescription.text = data.description;
        _Quaty = data.quantity;

        //購入最大数設定
		if (data.limit_count == 0)
		{
            float count = 99;
            _txtMax.text = "99"; 
            _BuySlider.maxValue = count;
        }
		else
        {
            float count = data.limit_count - shopHistory.count;
            _txtMax.text = Convert.ToString(data.limit_count - shopHistory.count);
            _BuySlider.maxValue = count;
        }
       
        float initCount = 1;
        // The slider starts at one unit, so Update's first cost is a single unit's cost.
        _BuySlider.value = initCount;

        // アイコン＋処理
        _btnM.SetOnClick(null, _ =>
        {
            // Slider clamps to its min and max, so repeated presses stop at the bounds.
            _BuySlider.value--;
        });
        _btnP.SetOnClick(null, _ =>
        {
            _BuySlider.value++;
        });

        // The remaining-count label is shown only for limited items with some left. Limit 5 with 2
        // bought reads 残り3/5.
        bool flagLimitCount = data.limit_count != 0 && data.limit_count - shopHistory.count != 0;
        _txtLimitCount.gameObject.SetActive(flagLimitCount);
        _sb.Length = 0;
        _txtLimitCount.text = flagLimitCount ? _sb.Append("残り").Append(data.limit_count - shopHistory.count).Append("/").Append(data.limit_count).ToString() : null;

        // Shows the deadline labels when Days of the remaining span is zero, meaning less than one
        // full day is left.
        bool flag = (DateTime.Parse(data.enabled_to) - GameApiBase.NowServerTimeDateTime).Days == 0 && (DateTime.Parse(data.enabled_to) - GameApiBase.NowServerTimeDateTime).Hours < 24;
        _txtLimit.gameObject.SetActive(flag);
        _txtLimitTime.gameObject.SetActive(flag);

        TimeSpan dRetire = DateTime.Parse(data.enabled_to) - GameApiBase.NowServerTimeDateTime;
        _sb.Length = 0;
        // Formats the remaining time as two-digit hours and minutes, for example 5 h 7 min becomes
        // 05:07.
        _txtLimitTime.text = flag ? _sb.Append(dRetire.Hours.ToString("d2")).Append(":").Append(dRetire.Minutes.ToString("d2")).ToString() : null;

        // Collects every detail row belonging to this shop item; GetNumberOfCells and GetCellView
        // read this list.
        _itemDetail = MasterBase<DB.Master.m_shop_item_detail>.GetAll().FindAll(x => x != null && x.shop_item_id == data.id);
        // Fills the cost side of the window from the payment type. Gear, GearParts and EventPoint
        // set no cost icon, name or held amount.
        switch ((Def.Enum.PossessionType)data.possession_type)
		{
            case Def.Enum.PossessionType.Money:
                if (data.possession_id == 0)
                {
                    _txtReqNeceNum.text += "G";
                    _imgReqIcon.sprite = ResourceMan.i.GetCoinSprite();
                    _sb.Length = 0;
                    _txtReqHaveNum.text = _sb.Append(Player.Instance.Coin).Append("G").ToString();
                    _txtReqName.text = "ゴールド";
                }
                else
                {
                    _imgReqIcon.sprite = ResourceMan.i.GetStoneSprite(0);
                    _txtReqHaveNum.text = Player.Instance.Stone.ToString();
                    _txtReqName.text = "神光石";
                }
                break;
            case Def.Enum.PossessionType.Item:
                _imgReqIcon.sprite = ResourceMan.i.GetItemSprite(data.possession_id);
                _txtReqName.text = MasterBase<DB.Master.m_item>.Instance.ById(data.possession_id).name.ToString();
                // Missing inventory entries count as holding zero.
                TItem tItem = Player.Instance.Items.Find(x => x.Id == data.possession_id);
                _txtReqHaveNum.text = tItem != null ? tItem.Count.ToString() : "0";
                break;
            case Def.Enum.PossessionType.Material:
                DB.Master.m_material material = MasterBase<DB.Master.m_material>.Find(x => x.id == data.possession_id);
                _imgReqIcon.sprite = ResourceMan.i.GetMaerialCategorySprite(material.category);
                _txtReqName.text = material.name.ToString();
                TMaterial tMaterial = Player.Instance.Materials.Find(x => x.Id == material.id);
                _txtReqHaveNum.text = tMaterial != null ? tMaterial.Count.ToString() : "0";
                break;
            case Def.Enum.PossessionType.Gear:
                break;
            case Def.Enum.PossessionType.GearParts:
                break;
            case Def.Enum.PossessionType.Character:
				DB.Master.m_character chara = MasterBase <DB.Master.m_character>.Find(x => x.id == data.possession_id);
				ResourceMan.i.SetSmallCharaIcon(chara.id,_imgReqIcon);
				_txtReqName.text = chara.name.ToString();
                // Held count for characters is the number of owned entries with this id.
                List<TChara> owned = Player.Instance.Charas.FindAll(x => x.Id == data.possession_id);
                _txtReqHaveNum.text = owned != null ? owned.Count.ToString() : "0";
                break;
            case Def.Enum.PossessionType.EventPoint:
                break;
        }
        // Parses the displayed held amount back to an integer, removing the gold suffix first:
        // "1200G" becomes 1200.
        _haveNum = _txtReqHaveNum.text.Contains("G") ? _txtReqHaveNum.text.Replace("G", string.Empty).ToInt() : _txtReqHaveNum.text.ToInt();
    }

    public void Update()
    {
        // Fractional slider values round up, so any partial step counts as a whole unit.
        _Buyvalue = (int)Mathf.Ceil(_BuySlider.value);
        _txtMin.text = Convert.ToString(_Buyvalue);
        // Cost is per-unit cost times count, for example 100 × 3 = 300. With 1200 held, the
        // after-purchase text shows 900.
        _neceNum = _Quaty * _Buyvalue;
        _txtReqNeceNum.text = _neceNum.ToString();
		

		_buyFlag = _haveNum >= _neceNum;
		// Besides disabling the button, dims the buy group to half alpha and turns the held amount
		// red while the player cannot afford the cost.
		_btnBuy.enabled = _buyFlag ? true : false;
		_canvasBuy.alpha = _buyFlag ? 1f : 0.5f;
		_txtReqHaveAfterNum.text = _buyFlag ? (_haveNum - _neceNum).ToString() : string.Empty;
		_txtReqHaveNum.color = _buyFlag ? Def.Define.COLOR_WHITE : Def.Define.COLOR_RED;
		_txtBuy.text = _buyFlag ? "購入しますか？" : "所持数が足りないため、購入できません";
    }

    public void Open()
    {
        _rectWindow.localScale = _startScale;
        gameObject.SetActive(true);
        // Grows the window from zero to full size over _tweenTime seconds.
        _rectWindow.DOScale(_endScale, _tweenTime);
	}

	public void Close()
	{
		// Zero-length tween, so the window shrinks at once and is then deactivated in the
		// completion callback.
		_rectWindow.DOScale(_startScale, 0.0f).OnComplete(delegate() { gameObject.SetActive(false); });
	}

	/// <summary>
	/// Takes a pooled cell and fills it with the detail row at dataIndex from _itemDetail.
	/// </summary>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // アイテムのセルビューを取得する
        GetItemCellView view = _scroller.GetCellView(_itemCellView) as GetItemCellView;

        // アイテムのデータをセット
        view.SetData(_itemDetail[dataIndex]);

        return view;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _itemDetail.Count;
    }

    /// <summary>
    /// Every cell has the same size, set in the inspector.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return _scrollerSize;
    }
}
