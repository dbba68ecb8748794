/*
 * Builds one icon view per VGQuestPanelData under _parent and binds each view's HP fill to the
 * reactive hp. A view is removed when hp drops to zero or below, and the layout is recomputed.
 * Clicks publish a view's 0-based index through OnClickNode, and _imgTarget moves over the view
 * whose index plus one equals VGQuestEnemyGenerator.i._targetNum. LayoutAuto tunes the
 * GridLayoutGroup spacing and padding to the view count.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VGQuestPanelData
{
    public int id;
    public int assetbundle_id;
	public int attribute;
	public int maxHp;

	public IntReactiveProperty hp;
}

public class VGQuestBattlePanel : MonoBehaviour
{
    public Button _btnClose;
    public Button _buttonClo;
    [Header("クローンするプレハブ")]
    public GameObject _prefab;
    [Header("クローンしたものを配置する親")]
    public GameObject _parent;
    [Space(10)]
    [Header("表示する配列")]
    public List<GameObject> _viewrs;

    [Header("戦況確認画面に表示するターゲット中画像")]
    public Image _imgTarget;
    public Sprite _IceImage;
    public Sprite _WindImage;

   

    public Subject<int> OnClickNode = new Subject<int>();

    public void SetInfos(VGQuestPanelData[] datas)
    {
        // Existing views are destroyed first, so each call replaces the panel's contents.
        if (_viewrs.Count != 0) ClearInfo();
        LayoutAuto(datas.Length);
        for (int i = 0; i < datas.Length; i++)
        {
            SetInfo(datas[i]);
        }
    }

    public void SetInfo(VGQuestPanelData data)
    {
        GameObject instance = Instantiate(_prefab, _parent.transform);
        VGQuestBattlePanelView view = instance.GetComponent<VGQuestBattlePanelView>();
        _viewrs.Add(instance);
		ResourceMan.i.SetGearIcon(data.assetbundle_id, data.attribute, view._imgIcon);

        // After 10.5 s, a view with assetbundle_id 10003 is removed when
        // VGQuestTPSManager.i._moveMeta is set.
        this.WaitForSeconds(10.5f, () =>
        {
            if ((data.assetbundle_id == 10003) && (VGQuestTPSManager.i._moveMeta))
            {
                _imgTarget.enabled = false;
                _viewrs.Remove(instance);
                LayoutAuto(_viewrs.Count);
                Destroy(instance);
            }
        });


		// The float cast avoids integer division; hp 30 of maxHp 120 gives a fill of 0.25.
		// AddTo(instance) ends the subscription when the view's GameObject is destroyed.
		data.hp.Subscribe(x=>
        {
			float afterHpRatio = (float)x / data.maxHp;
			view._imgHp.fillAmount =  afterHpRatio;
            //現在のHPが0以下だった場合
			if (x <= 0)
			{
				_imgTarget.enabled = false;
				_viewrs.Remove(instance);
				LayoutAuto(_viewrs.Count);
				Destroy(instance);
			}
			
        }).AddTo(instance);

        // The index is read once, right after the view is added, and the click and overlay
        // handlers keep that value.
        int index = _viewrs.IndexOf(instance);
        view._btnIcon.SetOnClickNoTween(null, _ =>
        {
            OnClickNode.OnNext(index);
        }, false);

        this.WaitForEndOfFrame(()=>
        {
            //フレーム終了後にオーバーレイを移動させる。
            VGQuestEnemyGenerator.i._targetNum.Subscribe(x =>
            {
                // -1 hides the overlay; otherwise _targetNum is 1-based, so the view at index 2 is
                // highlighted when it is 3.
                if (x == -1) {
                    _imgTarget.enabled = false;
                }
                else if (_imgTarget != null && x == (index + 1))
                {
                  
                        _imgTarget.enabled = true;
                        _imgTarget.GetComponent<RectTransform>().position = instance.GetComponent<RectTransform>().position;
                    
                }
            }).AddTo(view);
        });

        // Attributes 1 and 2 pick a background; any other value keeps the prefab's sprite.
        if ((data.attribute == 1))
        {
            view._imgBg.sprite = _IceImage;
        }
        if ((data.attribute == 2))
        {
            view._imgBg.sprite = _WindImage;
        }
    }

    public void ClearInfo()
    {
        if (_imgTarget != null)
        {
            // The overlay is moved under the panel first, so it is not destroyed with a view it
            // may sit under.
            _imgTarget.transform.SetParent(this.transform);
            _imgTarget.enabled = false;
        }

        // Destroys every view found under this panel, not only the ones listed in _viewrs.
        var views = GetComponentsInChildren<VGQuestBattlePanelView>();
        for (int i = 0; i < views.Length; i++)
        {
            Destroy(views[i].gameObject);
        }
        _viewrs.Clear();
    }

    public float scale;
    private bool biger;

    public void LayoutAuto(int length)
    {
        if (length <= 0)
        {
            return;
        }

        GridLayoutGroup grid = _parent.GetComponent<GridLayoutGroup>();
        // Integer spacing: 2 views give 25, 3 give 16, and 10 or more give 5.
        int spacingX = 50 / Mathf.Min(length, 10);
        grid.spacing = new Vector2(spacingX, grid.spacing.y);

        // Top and bottom padding are 30 below 10 views; 25 views give 32.
        int padding = length / 10 + 30;
        grid.padding.top = padding;
        grid.padding.bottom = padding;
    }

    public void LayoutAuto()
    {
        if (this._viewrs.Count <= 0)
        {
            return;
        }

        GridLayoutGroup grid = this._parent.GetComponent<GridLayoutGroup>();
        int spacingX = 50 / Mathf.Min(_viewrs.Count, 10);
        grid.spacing = new Vector2(spacingX, grid.spacing.y);

        int padding = _viewrs.Count / 10 + 30;
        grid.padding.top = padding;
        grid.padding.bottom = padding;
    }
}
