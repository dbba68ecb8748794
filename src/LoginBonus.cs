/*
 * Shows the login bonus calendar and plays today's reward sequence. Initalize must run first: it
 * caches the coin and stone sprites, hides today's reward UI, and numbers each cell as day i+1
 * with that day's reward icon. SetEvent(day) then ticks off earlier days, scrolls to today and
 * chains the animations: a counter, today's cell popping, today's reward box unfolding, and
 * finally a blinking touch prompt. Tapping the background publishes 0 on OnEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections;
using System.Linq;
using System;
using DG.Tweening;
using DB.Master;
using System.Collections.Generic;

public class LoginBonus : MonoBehaviour
{
    [SerializeField]
    private Text txtToday;

	[SerializeField] private Image imgTouch;
	[SerializeField] private GameObject goTodayItem;
	[SerializeField] private Image imgTodayItem;
    [SerializeField] private Image imgTodayItemFront;
    [SerializeField] private Button btnBg;
	[SerializeField] private Text txtTodayItem;

    //ログインボーナスのパネル格納
    public GameObject loginCellParent;

    public LoginScroller loginScroller;

    /// <summary>
    /// Receives 0 when the background button is tapped.
    /// </summary>
    public Subject<int> OnEnd = new Subject<int>();
	private Sprite sprCoin;
	private Sprite sprStone;
    private LoginBonusCellData[] cellDatas;
    private List<m_login_bonus> mLoginBonus;

    public void Initalize(List<m_login_bonus> master)
    {
        mLoginBonus = master;

		sprCoin = ResourceMan.i.GetCoinSprite();
		sprStone = ResourceMan.i.GetStoneSprite(0);
        imgTouch.gameObject.SetActive(false);
        imgTodayItem.enabled = false;
        imgTodayItemFront.enabled = false;
        goTodayItem.SetActive(false);

        // Passing true includes inactive cells; the order of cells in the hierarchy decides which
        // day each cell shows.
        cellDatas = loginCellParent.GetComponentsInChildren<LoginBonusCellData>(true);
        // パネルの数だけ回してみる
        for (int i = 0; i < cellDatas.Length; i++)
        {
			cellDatas [i].Init(i + 1);
            // A day with no master row gets null, and SetBonusIcon then leaves that cell's icons
            // disabled.
            m_login_bonus bonus = mLoginBonus.Where(x=>x.days == (i + 1)).FirstOrDefault();
            SetBonusIcon(bonus, cellDatas[i].imgItem, cellDatas[i].imgfront);
        }
    }

    public void SetEvent(int day)
    {
        // Marks days 1 to day-1 as done; for example, day 3 ticks cells 0 and 1, and today's cell
        // is ticked later by the animation.
        for (int i = 0; i < day - 1; i++)
        {
            cellDatas[i].imgDone.enabled = true;
        }
        if (loginScroller != null)
        {
            loginScroller.SetPosition(day - 1);
        }
        StartAnimation(day);
		var bonus = mLoginBonus.Where(x => x.days == day).FirstOrDefault();

		SetBonusIcon(bonus, imgTodayItem, imgTodayItemFront);
		// For example, a Money reward with possession_id 0 and quantity 100 reads "ゴールド x100".
		txtTodayItem.text = GetBonusName(bonus) + " x" + bonus.quantity.ToString();

        btnBg.SetOnClickNoTweenOnce(null, _ => {
            OnEnd.OnNext(0);
        });
    }

	private void SetBonusIcon(m_login_bonus bonus, Image img_item, Image img_itemfront)
    {
        if (bonus == null)
        {
            return;
        }
		// Each branch enables images only after a successful lookup; a master row with id 0 counts
		// as not found and leaves the images hidden.
		switch ((Def.Enum.PossessionType)bonus.possession_type)
		{
			case Def.Enum.PossessionType.Money:
				// possession_id 0 means the coin sprite, and any other id shows the stone sprite.
				img_item.enabled = true;
				//お金の場合は固定
				if (bonus.possession_id == 0)
				{
					img_item.sprite = sprCoin;
				}
				else
				{
					img_item.sprite = sprStone;
				}
				break;
			case Def.Enum.PossessionType.Item:
				//アイテムマスタ検索
				var item = MasterBase<m_item>.Instance.ById(bonus.possession_id, true);
				if (item.id != 0)
				{
					img_item.enabled = true;
					img_item.sprite = ResourceMan.i.GetItemSprite(bonus.possession_id);
				}
				break;
			// Materials use two layers: the rarity sprite behind and the category sprite in front.
			case Def.Enum.PossessionType.Material:
				var materialNew = MasterBase<m_material>.Instance.ById(bonus.possession_id, false);
				if (materialNew.id != 0)
				{
					img_item.enabled = true;
					img_itemfront.enabled = true;

					img_item.sprite = ResourceMan.i.GetMaerialRaritySprite(materialNew.rarity);
					img_itemfront.sprite = ResourceMan.i.GetMaerialCategorySprite(materialNew.category);
				}
				break;
			case Def.Enum.PossessionType.Gear:
				//装備マスタ検索
				var gear = MasterBase<m_gear>.Instance.ById(bonus.possession_id, false);
				if (gear.id != 0)
				{
					img_item.enabled = true;
					ResourceMan.i.SetGearIcon(gear, img_item);
				}
				break;
			case Def.Enum.PossessionType.GearParts:
				//装備マスタ検索
				var gearParts = MasterBase<m_gear_parts>.Instance.ById(bonus.possession_id, false);
				if (gearParts.id != 0)
				{
					img_item.enabled = true;
					ResourceMan.i.SetGearPartsIcon(gearParts, img_item);
				}
				break;
             case Def.Enum.PossessionType.Character:
                var character = MasterBase<m_character>.Instance.ById(bonus.possession_id, false);
                if (character.id != 0) {
                    img_item.enabled = true;
                    ResourceMan.i.SetCharaIcon(bonus.possession_id, img_item,false,false,true);
                }
                break;
			default:
				break;
		}
    }
	/// <summary>
	/// Returns an empty string for unknown types or failed lookups; the Money labels follow the
	/// same coin-or-stone choice as SetBonusIcon.
	/// </summary>
	private string GetBonusName(m_login_bonus bonus)
	{
		string name = string.Empty;
		switch ((Def.Enum.PossessionType)bonus.possession_type)
		{
			case Def.Enum.PossessionType.Money:
				//お金の場合は固定
                if (bonus.possession_id == 0)
                {
                    name = "ゴールド";
                }
                else
                {
                    name = "神光石";
                }
				break;
			case Def.Enum.PossessionType.Item:
				//アイテムマスタ検索
				var item = MasterBase<m_item>.Instance.ById(bonus.possession_id, true);
                if (item.id != 0)
                {
                    name = item.name;
                }
				break;
			case Def.Enum.PossessionType.Material:
				var material = MasterBase<m_material>.Instance.ById(bonus.possession_id, false);
                if (material.id != 0)
                {
                    name = material.name;
                }
				break;
			case Def.Enum.PossessionType.Gear:
				//装備マスタ検索
				var gear = MasterBase<m_gear>.Instance.ById(bonus.possession_id, false);
                if (gear.id != 0)
                {
                    name = gear.name;
                }
				break;
			case Def.Enum.PossessionType.GearParts:
				//装備マスタ検索
				var parts = MasterBase<m_gear_parts>.Instance.ById(bonus.possession_id, false);
                if (parts.id != 0)
                {
                    // Parts are named as the gear name, a middle dot, then the part type name.
                    name = parts._mGear.name + "・" + parts._partsTypeName;
                }
				break;
             case Def.Enum.PossessionType.Character:
                var character = MasterBase<m_character>.Instance.ById(bonus.possession_id, false);
                if (character.id != 0) {
                    name = character.name;
                }
                break;
		}
		return name;
	}
    //====
    //アニメーション関連
    //====
    //開始時の加算演出
    void StartAnimation(int day)
    {
        if (txtToday)
        {
            DOTween.To(n =>
            {
                txtToday.text = Math.Floor((float)n).ToString();
            }, 0, 20, 0.3f).OnComplete(() =>
            {
                txtToday.text = day.ToString();
                StartCoroutine(StartDonenimation(day));
            });
        }
        else
        {
            StartCoroutine(StartDonenimation(day));
        }
	}

    //当日セルのアニメーション
    private IEnumerator StartDonenimation(int day)
    {
        yield return new WaitForSeconds(0.2f);

        // day is 1-based, so today's cell is at index day - 1.
        var tf = cellDatas[day - 1].transform;
        cellDatas[day - 1].imgDone.enabled = true;
        // Pops the cell to triple size and back in 0.2 s each, then shakes it for 0.5 s while the
        // box animation starts in parallel.
        tf.DOScale(new Vector3(3, 3, 3), 0.2f).OnComplete(() =>
        {
            tf.DOScale(new Vector3(1, 1, 1), 0.2f).OnComplete(() =>
            {
                tf.DOShakeScale(0.5f, 1f, 10, 90, true);
                StartCoroutine(StartBoxAnimation(day));
            });
        });
	}

    //当日報酬箱のアニメーション
	private IEnumerator StartBoxAnimation(int day)
    {
		goTodayItem.SetActive(false);
		// Zero-duration tweens collapse the box to width 0 and height 0.1 at once, so it unfolds
		// from a thin line.
		goTodayItem.transform.DOScaleX(0, 0);
		goTodayItem.transform.DOScaleY(0.1f,0);
		yield return new WaitForSeconds(0.1f);
		goTodayItem.SetActive(true);
		// Widens to 2 in 0.4 s, then with a sound settles X to 1 while Y stretches to 1.5 and back
		// over 0.6 s. Only then is touch enabled, about 1.1 s after the start.
		goTodayItem.gameObject.transform.DOScaleX(2, 0.4f).OnComplete(() =>
	   {
		   SoundMan.i.PlaySe("NewSE_110");
		   goTodayItem.transform.DOScaleX(1.0f, 0.2f);
		   goTodayItem.transform.DOScaleY(1.5f, 0.3f).OnComplete(() =>
			{
				goTodayItem.transform.DOScaleY(1.0f, 0.3f).OnComplete(()=>{
					EnableTouch();
				});
			});
	   });
    }

	//タッチを受け付ける場合の処理
	private void EnableTouch()
	{
		// Shows the touch prompt and starts its blinking.
		imgTouch.gameObject.SetActive(true);
		imgTouch.SetBlink(1.0f, 0.0f);
	}
}
