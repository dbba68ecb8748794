using System;
using System.Collections.Generic;
using DB;
using DB.Master;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shop popup that puts items with a banner into a paged carousel at the top and all other items
/// into a list below. Buy clicks from both go out through OnClickBuy.
/// </summary>
public class PopUpItemShop : PopUpBase
{
    [Header("バックボタン")]
    [SerializeField]
    private Button btnBack;

    [Header("トップコンテンツの親")]
    [SerializeField]
    private GameObject topParent;

    [Header("ボトムビューワ")]
    [SerializeField]
    private GameObject bottomView;

    [Header("Contentを配置する親")]
    [SerializeField]
    private GameObject topViewParent;

    [SerializeField]
    private GameObject bottomViewParent;

    [Header("配置するContent")]
    [SerializeField]
    private GameObject topContent;

    [SerializeField]
    private GameObject bottomContent;

    [Header("切り替えボタン")]
    [SerializeField]
    private Button btnR;

    [SerializeField]
    private Button btnL;

    [SerializeField]
    private Button btnDot;

    private Image[] imgDots;

    /// <summary>
    /// Both subjects are replaced on every show, so subscribe only after Show has run.
    /// Subscriptions made earlier stay on the discarded instances.
    /// </summary>
    public Subject<int> OnClose;
    public Subject<ShopListData> OnClickBuy;

    [Header("でばっぐよう")]
    public string url = "http://images.example/UISP_banner1.png";

    #region banner

    [Header("監視するスクロール")]
    public RectTransform focus_scroll;

    public ScrollRect topScroll;
    public ScrollRect bottomScroll;

    private int m_nowFocusNum;
    private Subject<int> m_OnFocus = new Subject<int>();

    private readonly Color m_selectColor = Color.white;
    private readonly Color m_notSelectColor = Color.gray;
    /// <summary>
    /// Pixel area cut from each downloaded texture. Sprite.Create needs it to fit inside the
    /// texture, so the banner image must be at least 490x160.
    /// </summary>
    private readonly Rect m_rect = new Rect(0, 0, 490, 160);

    private readonly float m_duration = 0.3f;
    /// <summary>
    /// Width of one carousel page. Page n rests at local x = -n * 530, so page 2 is at -1060.
    /// </summary>
    private readonly float m_topContentSizeWight = 530;
    /// <summary>
    /// Release speed above which a drag counts as a flick and moves exactly one page.
    /// </summary>
    private readonly float m_minScrollVelocityX = 700;

    #endregion

    public PopUpItemShop() : base()
    {

    }

    public void Show(List<m_billing_shop_item> billing_item_list)
    {
        List<ShopListData> list = new List<ShopListData>();
        ShopListData item;
        for (int i = 0; i < billing_item_list.Count; i++)
        {
            item = new ShopListData(billing_item_list[i].id,
                                            billing_item_list[i].name,
                                            billing_item_list[i].description,
                                            billing_item_list[i].price,
                                            billing_item_list[i].disp_order,
                                            billing_item_list[i].shop_type,
                                            billing_item_list[i].purchase_limit_count,
                                            billing_item_list[i].purchase_limit_reset_type,
                                            billing_item_list[i].ios_product_id,
                                            billing_item_list[i].android_product_id,
                                            billing_item_list[i].event_id,
                                            billing_item_list[i].banner_url,
                                            billing_item_list[i].product_name);

            list.Add(item);
        }

        show(list);
    }

    void show(List<ShopListData> shop_item_list)
    {
        OnClose = new Subject<int>();
        OnClickBuy = new Subject<ShopListData>();

        SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.ItemShop);

        btnBack.SetOnClick(null, _ =>
        {
            OnClose.OnNext(1);
        });

        List<ShopListData> banner_list = new List<ShopListData>();
        List<ShopListData> hoge_list = new List<ShopListData>();
        foreach (var i in shop_item_list)
        {
            // Null and empty banner_url both count as having no banner and send the item to the
            // bottom list.
            if (i.banner_url != null && i.banner_url != string.Empty)
            {
                banner_list.Add(i);
            }
            else
            {
                hoge_list.Add(i);
            }
        }

        if (banner_list.Count != 0)
        {
            SetTopViewItem(banner_list);
        }
        else
        {
            topParent.SetActive(false);
            // With no banners the top area is hidden and the bottom view's top offset becomes 355
            // (720 - 365).
            bottomView.GetComponent<RectTransform>().offsetMax = new Vector2(0, 720 - 365);
        }

        SetBottomViewItem(hoge_list);
    }

    private void SetTopViewItem(List<ShopListData> item_list)
    {
        foreach (var item in item_list)
        {
            GameObject obj = Instantiate(topContent,
                                       new Vector2(259.5f, -152f),
                                       Quaternion.identity,
                                       topViewParent.transform);

            ItemShopCellView cellview = obj.GetComponent<ItemShopCellView>();
            cellview._name.text = item._name;
            cellview._description.text = item.description;
            cellview._price.text = item.price.ToString("C0");

            ObservableWWW
            .GetWWW(item.banner_url)
            .Select(www => Sprite.Create(www.texture, this.m_rect, new Vector2(0, 0)))
            .Subscribe(x =>
            {
                cellview._image.sprite = x;
            });

            cellview.btnbuy._button.SetOnClick(item, x =>
            {
                OnClickBuy.OnNext(item);
            });
        }

        // The template is hidden only after cloning, so the clones stay active and the template
        // never shows as an extra cell.
        topContent.SetActive(false);

        //コンテンツが二つ以上だったら
        if (item_list.Count >= 2)
        {
            btnR.SetOnClick(null, _ =>
            {
                // Out-of-range indices are sent anyway; the focus handler drops them, so the
                // arrows need no bounds check.
                m_OnFocus.OnNext(m_nowFocusNum + 1);
            });

            btnL.SetOnClick(null, _ =>
            {
                m_OnFocus.OnNext(m_nowFocusNum - 1);
            });

            imgDots = new Image[item_list.Count];
            // The existing dot serves as dot 0, and the other dots are cloned next to it under the
            // same parent.
            imgDots[0] = btnDot.GetComponent<Image>();
            btnDot.SetOnClick(null, _ =>
            {
                m_OnFocus.OnNext(0);
            });

            for (int i = 1; i < item_list.Count; i++)
            {
                GameObject obj = Instantiate(btnDot.gameObject, btnDot.transform.parent);

                // The index travels as the click argument. A lambda capturing the for-loop
                // variable i would see its final value, item_list.Count.
                obj.GetComponent<Button>().SetOnClick(i, x =>
                {
                    m_OnFocus.OnNext((int)x);
                });

                imgDots[i] = obj.GetComponent<Image>();
            }

            //スクロールが止まった時の処理
            topScroll
            .OnEndDragAsObservable()
            .Subscribe(x =>
            {
                if (Mathf.Abs(topScroll.velocity.x) <= m_minScrollVelocityX)
                {
                    // A slow release snaps to the nearest page. For example, x = -800 gives 800 /
                    // 530 = 1.51, which rounds to page 2. The clamp keeps overscroll within the
                    // pages.
                    int num = Mathf.RoundToInt(Mathf.Abs(focus_scroll.localPosition.x) / m_topContentSizeWight);
                    m_OnFocus.OnNext(Mathf.Clamp(num, 0, item_list.Count - 1));
                }
                else
                {
                    // Positive velocity (content moving right) steps back one page and negative
                    // steps forward. Steps past either end are dropped by the focus handler.
                    int num = topScroll.velocity.x > 0 ? m_nowFocusNum - 1 : m_nowFocusNum + 1;
                    m_OnFocus.OnNext(num);
                }
            })
            .AddTo(this);

            // Shared so a new focus can stop the running slide. Kill(false) leaves the content
            // where it stopped instead of jumping to the old target.
            Tween tween = null;

            //フォーカスを進める
            m_OnFocus
            .Subscribe(x =>
            {
                // 存在しないナンバーはreturn
                if (x < 0 || x >= item_list.Count) return;

                if (tween != null)
                {
                    tween.Kill(false);
                }

                // Zeroing the velocity stops the ScrollRect's inertia from moving the content
                // while the tween runs.
                topScroll.velocity = new Vector2(0, 0);

                // Dots and arrows below read this value, so it has to be set first.
                m_nowFocusNum = x;

                tween = focus_scroll
                    .DOLocalMoveX(x * -m_topContentSizeWight, m_duration)
                    .SetEase(Ease.InFlash);

                //ドットというか丸の色を変える
                for (int i = 0; i < imgDots.Length; i++)
                {
                    if (i == m_nowFocusNum)
                    {
                        imgDots[i].color = m_selectColor;
                    }
                    else
                    {
                        imgDots[i].color = m_notSelectColor;
                    }
                }

                //左右ボタンの処理
                if (m_nowFocusNum == 0)
                {
                    btnL.gameObject.SetActive(false);
                    btnR.gameObject.SetActive(true);
                }
                else if (m_nowFocusNum == item_list.Count - 1)
                {
                    btnR.gameObject.SetActive(false);
                    btnL.gameObject.SetActive(true);
                }
                else
                {
                    btnR.gameObject.SetActive(true);
                    btnL.gameObject.SetActive(true);
                }

            });

            //最初は0
            m_OnFocus.OnNext(0);
        }
        else
        {
            btnDot.gameObject.SetActive(false);
            btnR.gameObject.SetActive(false);
            btnL.gameObject.SetActive(false);
        }
    }

    private void SetBottomViewItem(List<ShopListData> item_list)
    {
        if (item_list.Count != 0)
        {
            foreach (var item in item_list)
            {
                GameObject obj = Instantiate(bottomContent,
                               new Vector2(268.5f, -77f),
                               Quaternion.identity,
                               bottomViewParent.transform);

                ItemShopCellView cellview = obj.GetComponent<ItemShopCellView>();
                cellview._name.text = item._name;
                cellview._description.text = item.description;
                cellview._price.text = item.price.ToString("C0");
                SingletonBehaviour<ResourceMan>.i.SetGearIcon(1, 0, cellview._image);

                cellview.btnbuy._button.SetOnClick(item, x =>
                {
                    OnClickBuy.OnNext(item);
                });
            }
            bottomScroll.velocity = new Vector2(0, 0);
        }

        bottomContent.SetActive(false);
    }

    /// <summary>
    /// Handlers are wired while the screen is faded out, and fade-in starts only once they are in
    /// place.
    /// </summary>
    public void ShowNormalShop()
    {
        SingletonBehaviour<FadeMan>.i.StartFadeOut(() =>
        {
            List<m_shop_item> itemList = MasterBase<m_shop_item>.GetAll();
            show(itemList.ConvertAll(a => new ShopListData(a.id, a.name, a.description, a.quantity, a.disp_order, a.shop_type, a.limit_count, a.limit_reset_type, string.Empty, string.Empty, 0, string.Empty, a.name) { possession_id = a.possession_id, quantity = 1 }));

            OnClose.Subscribe(x =>
            {
                SingletonBehaviour<FadeMan>.i.StartFadeOut(() =>
                {
                    Close(0.2f);
                    SingletonBehaviour<FadeMan>.i.StartFadeIn();
                });
            })
            .AddTo(this);

            OnClickBuy.Subscribe(x =>
            {
                CommonPopUp pop = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
                pop.SetTitle("アイテム購入");
                pop.SetBody(string.Empty); //nullだと落ちるので空文字列を渡す

                ItemPopupContent content = pop.SetContent<ItemPopupContent>("ItemShop/item_popup_content");
                content.SetItem(x.possession_id, "本当に購入しますか？");

                pop.AddButton(PopUpButtonType.Yes, () =>
                {
                    GameApi.GetItemBuy(x.id, x.quantity, () =>
                    {
                        // Success and failure both close the result popup and then the
                        // confirmation popup.
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("購入", "購入致しました。", "OK", (pop2) => { pop2.Close(0.2f); pop.Close(0.2f); });
                    }, (e) =>
                    {
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("購入", "購入が失敗致しました。", "OK", (pop2) => { pop2.Close(0.2f); pop.Close(0.2f); });
                    });
                }, "購入");

                pop.AddButton(PopUpButtonType.No, () =>
                {
                    pop.Close(0.2f);
                }, "キャンセル");
            })
            .AddTo(this);

            SingletonBehaviour<FadeMan>.i.StartFadeIn();
        });
    }

    public void ShowBillingShop()
    {
        // The popup is built from every billing master row while the screen is faded out.
        SingletonBehaviour<FadeMan>.i.StartFadeOut(() =>
        {
            List<m_billing_shop_item> itemList = MasterBase<m_billing_shop_item>.GetAll();

            Show(itemList);

            // Take(1) lets only the first back press start the fade and close.
            OnClose.Take(1)
                   .Subscribe(x =>
                   {
                       SingletonBehaviour<FadeMan>.i.StartFadeOut(() =>
                       {
                           Close(0.2f);
                           SingletonBehaviour<FadeMan>.i.StartFadeIn();
                       });
                   });

            OnClickBuy.Subscribe(x =>
            {
                CommonPopUp pop = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
                pop.SetTitle("課金アイテム購入");
                pop.SetBody(string.Empty); //nullだと落ちるので空文字列を渡す

                ItemPopupContent content = pop.SetContent<ItemPopupContent>("ItemShop/item_popup_content");
                content.SetBillingItem(x.id, "本当に購入しますか？");

                pop.AddButton(PopUpButtonType.Yes, () =>
                {
                }, "購入");

                pop.AddButton(PopUpButtonType.No, () =>
                {
                    pop.Close(0.2f);
                }, "キャンセル");
            })
            .AddTo(this);

            SingletonBehaviour<FadeMan>.i.StartFadeIn();
        });

    }
}
