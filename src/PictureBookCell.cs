/*
 * Lists bazaar parts listings page by page and drives their purchase and the cancellation of the
 * player's own listings. Start wires reactive page and filter values so that any change ends in
 * UIReload, which asks GameApi.BazaarList for one page and feeds the result to the
 * EnhancedScroller through the IEnhancedScrollerDelegate methods. Each cell's click opens a
 * purchase popup; BuyParts sends the purchase through BazaarPhoenixMgr and shows its result, while
 * OpenMyBazaar shows the player's listings in a separate popup list with a cancel action.
 * BazaarScenePresenter._screenType is set here so its back button knows which screen or popup to
 * undo.
 */
using UnityEngine;
using Def.Enum;
using System.Linq;
using DB.Master;
using EnhancedUI.EnhancedScroller;
using UniRx;
using DB;
using UnityEngine.UI;
using System.Collections.Generic;

public class PictureBookCell : MonoBehaviour, IEnhancedScrollerDelegate {
    [SerializeField]
    private ButtonInstantiater updateButton;
    [SerializeField]
    private ButtonInstantiater btnExhibit;
    [SerializeField]
    private ButtonInstantiater btnMyList;
    [SerializeField]
    private Canvas partsCanvas;
    [SerializeField]
    private Canvas selectCanvas;

    // ドロップダウンメニュー
    [SerializeField]
    private DropdownBase gearDropdown;
    [SerializeField]
    private DropdownBase partsTypeDropdown;

    [SerializeField]
    private Text txtPage;
    [SerializeField]
    private Button btnArrowR;
    [SerializeField]
    private Button btnArrowL;

    /// <summary>
    /// Entries of the current page that resolved to a gear-parts master row; the scroller reads its
    /// count and items from here.
    /// </summary>
    private List<TParts> Partslist = new List<TParts>();
    /// <summary>
    /// Holds the result subscriptions of the latest purchase; BuyParts clears it before subscribing
    /// again, and Start ties it to this object's lifetime.
    /// </summary>
    private CompositeDisposable buyDisposables = new CompositeDisposable();
    private Button btnYes;
    private Button btnNo;

    public EnhancedScroller m_scroller;
    public GameObject goViewport;
    public EnhancedScrollerCellView m_cellviewPrefab;

    /// <summary>
    /// Pages are 1-based; maxpage holds the page count from the last server response and bounds the
    /// right arrow.
    /// </summary>
    private ReactiveProperty<int> page = new ReactiveProperty<int>(1);
    /// <summary>
    /// 0 means no gear filter; it is also what the placeholder dropdown entry maps to.
    /// </summary>
    private ReactiveProperty<int> filter_gear_id = new ReactiveProperty<int>(0);
        /// <summary>
        /// -1 is the parts-type filter sent to the server until a type is picked.
        /// </summary>
        private ReactiveProperty<int> filter_parts_type = new ReactiveProperty<int>(-1);

        private int maxpage = 0;

    // 出品可能数。ファシリティ、LVから取ってくること
    public ReactiveProperty<int> MyBazaarCountLimit = new ReactiveProperty<int>(0);

    // 自分の出品数
    public ReactiveProperty<int> MyBazaarCount = new ReactiveProperty<int>(0);

    [SerializeField]
    private Text txtMyBazaarCount;
    [SerializeField]
    private Text txtMyBazaarCountLimit;

    private Transform contenter;
    void Start()
    {
        // The delegate must be set before ReloadData so the scroller can ask this class for cell
        // counts and views.
        m_scroller.Delegate = this;
        buyDisposables.AddTo(this);
        // The scroller's Container child is moved under goViewport with its scale reset; UIReload
        // resets the scale again after each reload.
        contenter = m_scroller.transform.Find("Container");

        if (contenter != null) {
            contenter.transform.SetParent(goViewport.transform);
            contenter.transform.localScale = Vector3.one;
        }

        // 出品可能数
        MyBazaarCountLimit.Subscribe((int max) =>
        {
            txtMyBazaarCountLimit.text = "出品可能数：" + max;
        }).AddTo(this);

        // 出品数
        MyBazaarCount.Subscribe((int count) =>
        {
            txtMyBazaarCount.text = "出品数：" + count;
        }).AddTo(this);

        // Only when no limit is known yet: the BAZAAR facility's current level selects the
        // matching m_facility_development row, whose effect_value2 becomes the listing limit; if
        // either lookup fails the limit stays 0.
        if (MyBazaarCountLimit.Value == 0) {
            GameApi.FacilityInfo((ret) => {
                var obj = ret.Where(x => x.type == (int)FacilityType.BAZAAR).FirstOrDefault();
                if (obj != null) {
                    var def = MasterBase<m_facility_development>.Find((x) => (x.type == (int)FacilityType.BAZAAR && x.lv == obj.lv));
                    if (def != null) {
                        MyBazaarCountLimit.Value = def.effect_value2;
                    }
                }
                                                                     });
        }

        // ドロップダウンリストに表示するアイテム名の配列
        List<string> gearNames = new List<string>();

        // Index 0 is a placeholder; choosing it finds no gear with that name, so the filter falls
        // back to 0.
        gearNames.Add("ギアフィルター");
        foreach (var gear in MasterBase<m_gear>.GetAll()) {
            gearNames.Add(gear.name + " " + gear.sub_name);
        }

        // ドロップダウン確定時に呼ばれるイベント
        gearDropdown.Init(gearNames).OnValueChanged.Subscribe(name => {
            Debug.Log("NName1:" + name);
            // Maps the chosen label back to a gear by rebuilding the same name, space, sub_name
            // string used to fill the list.
            var obj = MasterBase<m_gear>.Find(x => x.name + " " + x.sub_name == name);
            if (obj != null) {
                Debug.Log("select:" + name);

                filter_gear_id.Value = obj.id;
            } else {
                filter_gear_id.Value = 0;
            }
        }).AddTo(this);

        partsTypeDropdown.Init(EnumExtension.GetEnumNamesList<PartsType>()).OnValueChanged.Subscribe(name => 
        {
            Debug.Log("NName2:" + name);
            // The enum name is converted back to its integer value and sent as the parts-type
            // filter.
            filter_parts_type.Value = EnumExtension.GetIntFromName<PartsType>(name);
            Debug.Log("filter_parts_type:"+ filter_parts_type.Value);
        }).AddTo(this);


        if (FadeMan.i != null) {
            FadeMan.i.StartFadeIn();
        }
        // Opens the parts topic; each OnReload from it clears the scroller and fetches the current
        // page again.
        BazaarPhoenixMgr.Instance.Open(BazaarPhoenixMgr.TOPIC_PARTS);

        BazaarPhoenixMgr.Instance.OnReload.Subscribe(_ =>
        {
            Debug.Log("リロードしなさい");
            m_scroller.ClearAll();
            UIReload();
        }).AddTo(this);

        // Arrows only move within 1..maxpage; page changes reload through the page subscription
        // below.
        btnArrowR.SetOnClick(null, _ => {
                if (maxpage > page.Value) {
                    page.Value += 1;
                }
        });
        btnArrowL.SetOnClick(null, _ => {
                if (page.Value > 1) {
                    page.Value -= 1;
                }
        });

        // A ReactiveProperty emits its current value on Subscribe, so this also performs the first
        // load with page 1.
        page.Subscribe(page => {
                // リロード
                UIReload();
        }).AddTo(this);
        // フィルターの切替
        filter_gear_id.Skip(1).Subscribe(page => {
                // リロード
                if (this.page.Value != 1) {
                    this.page.Value = 1;
                } else {
                    UIReload();
                }
        }).AddTo(this);
        // Same reset-to-first-page rule as the gear filter.
        filter_parts_type.Skip(1).Subscribe(page => {
                // リロード
                if (this.page.Value != 1) {
                    this.page.Value = 1;
                } else {
                    UIReload();
                }
        }).AddTo(this);

        // 更新ボタン
        updateButton._button.SetOnClick(null, _ => {
            Debug.Log("更新完了");
            m_scroller.ClearAll();
            UIReload();
        });


        // BazaarScenePresenter.BackBtn swaps these two canvases back when its state is
        // SelectParts.
        btnExhibit._button.SetOnClick(null, _ => 
        {
            partsCanvas.gameObject.SetActive(false);
            selectCanvas.gameObject.SetActive(true);
        });
        btnMyList._button.SetOnClick(null, _ => 
        {
            OpenMyBazaar();
        });


    }

    /// <summary>
    /// Marks the list as the current screen each time this object is enabled, so the shared back
    /// button leaves for home; skipped while the presenter has not started.
    /// </summary>
    void OnEnable()
    {
        if (BazaarScenePresenter.Instance != null) {
            BazaarScenePresenter.Instance._screenType.Value = ScreenType.BazaarList;
        }
    }

    /// <summary>
    /// Clears the view, then requests one page of 10 parts listings with the current page and
    /// filters; results arrive in the callback.
    /// </summary>
    void UIReload()
    {
            m_scroller.ClearAll();
        Partslist.Clear();
        GameApi.BazaarList((int)BazaarViewType.PARTS,page.Value,10,filter_gear_id.Value,filter_parts_type.Value,(list,_maxpage,my_bazaar_count) => 
        {
            MyBazaarCount.Value = my_bazaar_count;
            foreach (var l in list) {
                // Listings whose Id gives a gear-parts row with id 0 are dropped, so a page can
                // show fewer than 10 cells.
                if (MasterBase<m_gear_parts>.Instance.ById(l.Id).id != 0) {
                    Partslist.Add(l);
                }
            }
            m_scroller.ReloadData();
            if (contenter != null) {
                contenter.transform.localScale = Vector3.one;
            }
            // Shows current/total pages, e.g. 2/5; with no pages it shows 0/0 instead of 1/0.
            txtPage.text = page.Value + "/" + _maxpage;
            if (_maxpage == 0) {
                txtPage.text = "0/0";
            }

            // Stored here, then used both for arrow visibility and by the arrow click guards; e.g.
            // page 1 of 3 shows only the right arrow.
            maxpage = _maxpage;
            btnArrowR.gameObject.SetActive((page.Value < maxpage));
            btnArrowL.gameObject.SetActive((page.Value > 1));
            // Starts the arrow blink ten frames after the reload.
            Observable.TimerFrame(10, FrameCountType.Update).Subscribe(_ => {
                btnArrowR.GetComponent<Image>().SetBlink(1f, 0);
                btnArrowL.GetComponent<Image>().SetBlink(1f, 0);
            });
        },(ng) => {
                    // サーバーエラー
            });
        }

#region IEnhancedScrollerDelegate スクロールビュー
        /// <summary>
        /// The count comes from the filtered Partslist, not the raw server page.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return Partslist.Count;
        }
        /// <summary>
        /// Every cell has the same fixed height.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
        return 185f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // Reuses a recycled view of the prefab when the scroller has one; the cast assumes the
        // prefab carries BazaarOpenCellView.
        BazaarOpenCellView cellView = scroller.GetCellView(m_cellviewPrefab) as BazaarOpenCellView;
        cellView.gameObject.SetActive(true);
        cellView.NodeObjInfo = Partslist[dataIndex];
        CompositeDisposable disposables = new CompositeDisposable();

        cellView.OnClicObjButton.Subscribe(obj => 
        {
            var parts = (TParts)obj;
            Debug.Log("BazaarUid:" + parts.BazaarUid);
            var cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
            cp.SetTitle("購入確認");
            cp.SetBody("", true);
            var c = cp.SetContent("Bazaar/BazaarBuyPopupContents", true).GetComponent<BazaarBuyPopupContents>();
            c.SetParts(parts);
            // The fields hold the current popup's buttons so the nested confirmation callbacks can
            // re-enable them.
            btnYes = null;
            btnNo = null;
            btnNo = cp.AddButton(PopUpBase.PopUpButtonType.No, delegate { cp.Close(); }, "いいえ",true);
            btnYes = cp.AddButton(PopUpBase.PopUpButtonType.Yes, delegate {

                // Both buttons are disabled at once so a second tap can't send another purchase
                // while this one is being decided.
                btnNo.interactable = false;
                btnYes.interactable = false;
                // 所持数判定
                if (Player.Instance.Coin.Value < (ulong)parts.BazaarPrice) {

                    // Short of coin: the m_system_config exchange rate turns the shortfall into
                    // stones. Example with price 1000, coin 250, rate 100: shortage 750,
                    // need_stone 750/100+1 = 8, shown as 800 gold; the +1 applies even when the
                    // shortage divides evenly.
                    var rateDef = MasterBase<m_system_config>.Find(y => y.key == "exchange_rate_as_to_coin");
                    if (rateDef != null) {
                        ulong shortage_coin = ((ulong)parts.BazaarPrice - Player.Instance.Coin.Value);
                        ulong need_stone = (((ulong)parts.BazaarPrice - Player.Instance.Coin.Value) / ObjectExtension.ToULong(rateDef.value)) + 1;
                        string message = shortage_coin + "ゴールド不足しています" + "\n";
                        message = message + need_stone + "神光石" + " (" + int.Parse(rateDef.value) * (int)need_stone + "ゴールド相当)" + "\n";
                        message = message + "を使用して購入しますか？";

                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", message, "はい", (pop) => 
                        {
                            // With enough stones the purchase is sent with use_aura_stone set to 1
                            // instead of 0.
                            if (Player.Instance.Stone.Value >= need_stone) {
                                BuyParts(parts, 1);
                                pop.Close();
                                return;
                            } else {
                                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", "神光石不足しています" + "\n" + "神光石を購入しますか？", "はい", (_pop) => 
                                {
                                    // Setting BuyStone first makes the scene's back button close
                                    // the exchange store popup and return to SelectParts.
                                    BazaarScenePresenter.Instance._screenType.Value = ScreenType.BuyStone;
                                    SingletonBehaviour<PopUpMan>.i.ShowExchangeStore(false);
                                },"いいえ",(_pop) => {
                                    _pop.Close();
                                });
                                return;
                            }
                        },"いいえ", (pop) => {
                            // Declining re-enables the purchase popup's buttons so the user can
                            // choose again.
                            btnNo.interactable = true;
                            btnYes.interactable = true;
                            pop.Close();

                        });
                    }
                } else {
                    // Enough coin: buy without stones.
                    BuyParts(parts,0);
                }
            }, "はい", true);
        }).AddTo(disposables);

        return cellView;
    }
    void BuyParts(TParts parts,int use_aura_stone)
    {
        // Disposing the previous purchase's handlers keeps a single set of done and error
        // handlers, so each result shows one popup.
        buyDisposables.Clear();
        // The result comes back through the three streams below, each closing all popups once its
        // message is confirmed.
        BazaarPhoenixMgr.Instance.Buy(parts.BazaarUid, use_aura_stone);
        BazaarPhoenixMgr.Instance.OnBuyDone.Subscribe(_ => 
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", "購入完了しました。", "OK", (pop) => {
                PopUpMan.CloseAll();
            });
        }).AddTo(buyDisposables);
        BazaarPhoenixMgr.Instance.OnBuyError.Subscribe(msg => 
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション",msg, "OK", (pop) => {
                PopUpMan.CloseAll();
            });
        }).AddTo(buyDisposables);

        BazaarPhoenixMgr.Instance.OnError.Subscribe(msg => 
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション",msg, "OK", (pop) => {
                PopUpMan.CloseAll();
            });
        }).AddTo(buyDisposables);

    }

    void OpenMyBazaar()
    {
        // Separate popup list of the player's own listings, using the same cell view as the main
        // list.
        var pop = PopupObjList.CreatePopup(170, "");
        pop.SetNodePrefab("Bazaar/BazaarOpenCellView", false);
        List<TParts> nodes = new List<TParts>();

        nodes.Clear();
        pop.ClearAll();
        // Fetches page 1 with the listing limit as page size, so all of the player's listings fit
        // on one page once the limit is known.
        GameApi.BazaarMyList((int)BazaarViewType.PARTS,1,MyBazaarCountLimit.Value,(list) => 
        {
            nodes = list;
            pop.SetNodeData(nodes);
            pop.ReloadData();
        },(ng) =>
        {
        });

        pop.Show("出品中", "", cancelBtnName: "閉じる", onCancel: () => 
        {
            pop.Close();
        });

        // Widens the gap between the popup's rows when its container has a VerticalLayoutGroup.
        var tran = pop.m_scroller.transform.Find("Container");
        var layout = tran.GetComponent<VerticalLayoutGroup>();
        if (layout != null) {
            layout.spacing = 20f;
        }
        // ThrottleFirst ignores taps within half a second of the last accepted one.
        pop.OnClickNode.ThrottleFirst(System.TimeSpan.FromSeconds(0.5f)).Subscribe(node =>
        {
            TParts bli = (TParts)node.NodeObjInfo;
            // ポップアップ
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", "出品キャンセルしますか？", "キャンセルする", (_pop) => 
            {
                var _disposables = new CompositeDisposable();
                // Reopens the parts topic before sending the cancel.
                BazaarPhoenixMgr.Instance.Open(BazaarPhoenixMgr.TOPIC_PARTS);
                Debug.Log("出品キャンセルUID"+ bli.BazaarUid);
                BazaarPhoenixMgr.Instance.Cancel(bli.BazaarUid);
                BazaarPhoenixMgr.Instance.OnCancelDone.Subscribe(b =>
                {
                        // On success the player's local part with the same uId is marked as no
                        // longer listed.
                        var obj = Player.Instance.Parts.Where(x => x.uId == bli.uId).FirstOrDefault();
                        if (obj != null) {
                            obj.IsBazaar = false;
                        }
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", "キャンセルしました。", "確認", (__pop) =>
                    {
                        _pop.Close();
                        __pop.Close();
                        _disposables.Dispose();
                        _disposables = null;
                        // After confirmation the cancelled listing is removed by BazaarUid and the
                        // popup list redrawn.
                        nodes.RemoveAll(x => x.BazaarUid == bli.BazaarUid);
                        pop.SetNodeData(nodes);
                        pop.ReloadData();
                    });
                }).AddTo(_disposables);

                },"閉じる", (_pop) => {
                    _pop.Close();
                });
        }).AddTo(this);
    }
#endregion
}
