/*
 * Sets a bazaar listing price for one part and submits it for sale. Init fills the preview cell
 * and wires the price buttons and the sell button. A reactive price drives the price text, the
 * part's BazaarPrice and the charge text. Update adds hold-to-repeat stepping and clamps the price
 * every frame, so Init must run before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

using UniRx;
using UniRx.Triggers;

using System;
using System.Linq;

using DB;
using DB.Master;



public class BazaarCoinSettingContents : MonoBehaviour
{
    [SerializeField]
    private Instantiater sellParts;

    [SerializeField]
    private Button btnUp;

    [SerializeField]
    private Button btnDown;

    [SerializeField]
    private Text txtPrice;

    [SerializeField]
    private Text txtPriceCharge;

	[SerializeField]
	private ButtonInstantiater btnSell;

	/// <summary>
	/// Seconds the up button has been held. Update reads it while upChk is true, and pointer-up
	/// resets it.
	/// </summary>
	private float upCnt = 0f;
	private bool upChk = false;

	private float downCnt = 0f;
	private bool downChk = false;

	private TParts parts;

	/// <summary>
	/// Single source of truth for the price. Every change flows to the displayed text,
	/// parts.BazaarPrice and the charge text.
	/// </summary>
	private readonly ReactiveProperty<int> _price = new ReactiveProperty<int>(0);

	/// <summary>
	/// Holds only the current sell attempt's result subscriptions. It is cleared on each sell tap
	/// so handlers do not pile up.
	/// </summary>
	private readonly CompositeDisposable sellSubs = new CompositeDisposable();

    public void Init(TParts _parts)
    {
		this.parts = _parts;

        var instImgPrev = sellParts._GoInst.GetComponent<BazaarOpenCellView>();
		instImgPrev.SetParts(_parts);
        instImgPrev.HideBottom();
        instImgPrev.HideDate();

        // The starting price is the part's base price, which Update also keeps as the floor.
        _price.Value = _parts._mParts.base_price;
        
        // Negative values are skipped, so the text and BazaarPrice keep their last non-negative
        // value.
        _price
			.Where(x => x >= 0)
			.Subscribe(n =>
		{
			this.txtPrice.text = n.ToString("N0");
			_parts.BazaarPrice = n;
		})
			.AddTo(this);

		btnUp.SetOnClick(null, _ =>
        {
			this._price.Value += 1;
        });
		// Pointer down only starts the hold timer. The tap itself still adds 1 through the click
		// handler.
		btnUp.OnPointerDownAsObservable().Subscribe(_ => {
			upChk = true;
		}).AddTo(this);
		btnUp.OnPointerUpAsObservable().Subscribe(_ => {
			upChk = false;
			upCnt = 0f;
		}).AddTo(this);


		btnDown.SetOnClick(null, _ =>
        {
			this._price.Value -= 1;
        });
		btnDown.OnPointerDownAsObservable().Subscribe(_ => {
			downChk = true;
		}).AddTo(this);
		btnDown.OnPointerUpAsObservable().Subscribe(_ => {
			downChk = false;
			downCnt = 0f;
		}).AddTo(this);


		// Ties disposal of the sell subscriptions to this component's lifetime.
		sellSubs.AddTo(this);
		btnSell._button.SetOnClick(null, _ =>
		{
			sellSubs.Clear();
			BazaarPhoenixMgr.Instance.Sell(_parts.uId, _parts.BazaarPrice);

			BazaarPhoenixMgr.Instance
				.OnSellDone
				.Subscribe(__ => {

					_parts.IsBazaar = true;
					// Marks the matching entry in the player's own parts list as well. If no uId
					// matches, only _parts is changed.
					var p = Player.Instance.Parts
						.Where(x => x.uId == _parts.uId)
						.FirstOrDefault();
					
					if(p != null) p.IsBazaar = true;

					BazzarSelectPerts.Instance.ReloadUI();

					SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", "出品しました。", "OK", (pop) => PopUpMan.CloseAll(), null);
				})
				.AddTo(sellSubs);

			BazaarPhoenixMgr.Instance
				.OnSellError
				.Subscribe(msg => {
					SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", msg, "OK", (pop) => PopUpMan.CloseAll(), null);
				})
				.AddTo(sellSubs);

			BazaarPhoenixMgr.Instance
				.OnError
				.Subscribe(msg => {
					SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", msg, "OK", (pop) => PopUpMan.CloseAll(), null);
				})
				.AddTo(sellSubs);
		});

		// Charge is the price integer-divided by the bazaar_margin config value: price 1000 with
		// margin 10 shows 100. If the config or its value is missing, the text is left unchanged.
		_price
			.Subscribe(x =>
		{
			var m_system_config = MasterBase<DB.Master.m_system_config>.Find(y => y.key == "bazaar_margin");
			if(m_system_config != null && m_system_config.value != null)
			{
				this.txtPriceCharge.text = (x / m_system_config.value.ToInt()).ToString("N0");
			}
		})
			.AddTo(this);
    }

    void Start()
    {
        
    }

    /// <summary>
    /// Hold stepping runs once per frame, so it depends on frame rate. Held 3 s at 60 fps, upCnt is
    /// above 2.0 and the price rises by 10 each frame, about 600 per second.
    /// </summary>
    void Update()
    {
		if(upChk)
		{
			upCnt += Time.deltaTime;
			if(upCnt > 8.0)this._price.Value += 1000;
			else if(upCnt > 4.0)this._price.Value += 100;
			else if(upCnt > 2.0)this._price.Value += 10;
			else if(upCnt > 0.5f)this._price.Value += 1;
		}
		if(downChk)
		{
			downCnt += Time.deltaTime;
			if(downCnt > 8.0)this._price.Value -= 1000;
			else if(downCnt > 4.0)this._price.Value -= 100;
			else if(downCnt > 2.0)this._price.Value -= 10;
			else if(downCnt > 0.5f)this._price.Value -= 1;
		}

		//上限で制御
		if(this._price.Value >= Def.Define.MAX_BAZAAR_PRICE)
		{
			this._price.Value = Def.Define.MAX_BAZAAR_PRICE;
		}
		//保持価格以下で制御
		if(this._price.Value < this.parts._mParts.base_price)
		{
			// The floor is applied after the cap, so a base price above MAX_BAZAAR_PRICE wins over the cap.
			this._price.Value = this.parts._mParts.base_price;
		}
    }
}
