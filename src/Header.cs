/*
 * Drives a top bar that shows the player's level, name, stone, coin and stamina. Each time the
 * object is enabled, Init reads Player.Instance and tweens the counters and the stamina bar up
 * from zero over one second. It then subscribes to the player's Lv, Stone, Coin and Stamina
 * values, so later changes re-animate the text and the bar. All subscriptions sit in one
 * CompositeDisposable, which is disposed and replaced on every Init and disposed on destroy, so
 * re-enabling does not stack handlers. Button handlers open the shop, profile and stamina-recovery
 * popups.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
public class Header : MonoBehaviour {

    public Image imgCoin;
    public Image imgStone;
    public Image imgStamina;

    public Text txtStamina;
    public Text txtLv, txtName, txtStone, txtCoin;


    public Button btnBuyStone, btnProfile,btnStamina;

    public CanvasGroup cgCoin;
    public CanvasGroup cgStone;
    public CanvasGroup cgProfile;
    public CanvasGroup cgStamina;
    public CommonUIMan commonUIMan;
    public GameObject commonUIObj;
    string cname = String.Empty;
    
    CompositeDisposable disposables = new CompositeDisposable();
    
    /// <summary>
    /// Drops the sprite references from the three images, then disposes every reactive subscription
    /// so no callback writes to this header after it is destroyed.
    /// </summary>
    void OnDestroy() {
        if (imgCoin) {
            imgCoin.sprite = null;
            imgCoin = null;
        }
        if (imgStone) {
            imgStone.sprite = null;
            imgStone = null;
        }
        if (imgStamina) {
            imgStamina.sprite = null;
            imgStamina = null;
        }
        disposables.Dispose();
        disposables = null;
    }

    void OnEnable(){
        Init();
    }

    /// <summary>
    /// Applies one alpha to all four groups. It does not change interactivity; Set_BTNInteractable
    /// handles that.
    /// </summary>
    public void SetCgAlpha(float target){
        cgCoin.alpha = target;
        cgProfile.alpha = target;
        cgStamina.alpha = target;
        cgStone.alpha = target;
    }
  
    public void Set_BTNInteractable(bool target){
        btnBuyStone.interactable = target;
        btnProfile.interactable = target;
        btnStamina.interactable = target;
    }

    /// <summary>
    /// Width the stamina bar was last tweened to. The next stamina change animates from the current
    /// width instead of from zero.
    /// </summary>
    private float lastStaminaGauge;
    void Init(){

        // With uid 0 nothing is set up: no text, tweens, subscriptions or button handlers.
        if(Player.Instance.uid == 0 )
            return;
        
        cname = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // OnEnable runs Init again each time, so the old container is disposed first to cancel the
        // previous enable's subscriptions.
        if (disposables != null) {
            disposables.Dispose();
            disposables = null;
        }
        disposables = new CompositeDisposable();
        if (ResourceMan.i != null) {
            imgStone.sprite = ResourceMan.i.GetStoneSprite(0);
            imgCoin.sprite = ResourceMan.i.GetCoinSprite();
        }
        txtName.text = Player.Instance.Name;
        txtLv.text = Player.Instance.Lv.Value.ToString();
        txtStone.text = string.Empty;
        txtStone.text = string.Empty;
        txtStamina.text = string.Empty;

        //rxSubscribeをセットする前にtoを使ってアニメーションをしておかないとなぜか変な値で始まってしまう
        DOTween.To((n) => {
            txtStone.text = Math.Floor(n).ToString("N0");
        },
        0,Player.Instance.Stone.Value,1f);

        DOTween.To((n) => {
            txtCoin.text = Math.Floor(n).ToString("N0");
        },
        0,Player.Instance.Coin.Value,1f);

        DOTween.To((n) => {
            txtStamina.text = Math.Floor(n) + " / " + Player.Instance.MaxStamina;
        },
        0, Player.Instance.Stamina.Value, 1f);
        // Bar width is the stamina share of 200 units. For example, 30 of 60 stamina gives 100.
        // Stamina above the maximum is clamped to the full 200.
        float toAmo = 200 * ((float) Player.Instance.Stamina.Value / (float) Player.Instance.MaxStamina);

        if (Player.Instance.Stamina.Value > Player.Instance.MaxStamina) {
            toAmo = 200;
        }
        lastStaminaGauge = toAmo;

        DOTween.To((n) => {
            imgStamina.rectTransform.sizeDelta = new Vector2(n, 9.8f);
        },
        0,toAmo,1f);

        Player.Instance.Lv.Subscribe(lv => {
            if (txtLv != null && txtLv.isActiveAndEnabled) {txtLv.text = lv.ToString();}
        }).AddTo(disposables);
        // Each new stone value restarts the count from 0 to the new amount, and only while the
        // text is active and enabled.
        Player.Instance.Stone.Subscribe(stone => {
            if (txtStone != null && txtStone.isActiveAndEnabled) {
                DOTween.To((n) => {
                    txtStone.text = Math.Floor(n).ToString("N0");
                },
                0, stone, 1f);

            }
        }).AddTo(disposables);
        Player.Instance.Coin.Subscribe(coin => {
            if (txtCoin != null && txtCoin.isActiveAndEnabled) {
                DOTween.To((n) => {
                    txtCoin.text = Math.Floor(n).ToString("N0");
                },
                0, coin, 1f);

            }
        }).AddTo(disposables);
        // The text changes at once, while the bar tweens from lastStaminaGauge to the new width
        // using the same 200-unit scale and clamp as Init.
        Player.Instance.Stamina.Subscribe(stamina => {
            if (txtStamina != null && txtStamina.isActiveAndEnabled) {
                txtStamina.text = stamina + " / " + Player.Instance.MaxStamina.ToString();

                float toAmo = 200 * ((float)stamina / (float)Player.Instance.MaxStamina);

                if (stamina > Player.Instance.MaxStamina) {
                    toAmo = 200;
                }

                DOTween.To((n) => {
                    imgStamina.rectTransform.sizeDelta = new Vector2(n, 9.8f);
                },
                    lastStaminaGauge, toAmo, 1f);

                lastStaminaGauge = toAmo;
            }
        }).AddTo(disposables);

        // Opens the exchange store only when no item shop popup instance exists. It then waits for
        // the next Update through UpdateAsObservable().Take(1) before hiding the slide menu.
        btnBuyStone.SetOnClick(null, _ => {
            

            if (ItemShopPopupContent.i == null) {
                PopUpMan.i.ShowExchangeStore();
            }
            this.UpdateAsObservable().Take(1).Subscribe(l => {
                hideCommonUI();
            });
        },false,false);
        btnProfile.SetOnClick(null, _ => {
            PopUpMan.i.ShowUserProfile(Player.Instance, () => {
               // In the callback given to ShowUserProfile, a camflag of 1 re-enables the popup
               // camera object and resets the flag to 0.
               if(UserProfilePopUp.i.camflag == 1){
                   CameraMan.i._PopupCamEx.gameObject.SetActive(true);
                   UserProfilePopUp.i.camflag = 0;
               }
               
            });
        },false,false);
        btnStamina.SetOnClick(null, _ => {
            PopUpMan.i.UseRecovery();
        },false,false);

    }

    public void hideCommonUI(){
        // Looks the object up by name on every call. GameObject.Find returns only active objects,
        // so an active CommonUIMan(Clone) must exist in the scene.
        commonUIObj = GameObject.Find("CommonUIMan(Clone)");
        commonUIMan = commonUIObj.GetComponent<CommonUIMan>();
        commonUIMan.HideSlideMenu();
    }
}
