/*
 * Shows one gacha as a cell in a scrolling list: its banner, its period or time left, a
 * purchase-limit tag, and a badge when the player owns a ticket for it. Awake makes a click
 * publish the cell's mId through OnClickNode. SetData replaces that subject, loads the banner
 * asynchronously and fills the texts. It then works out the badge from the player's tickets
 * through GachaInfo.GetGachaTicketInfo.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using System;
using Def.Enum;

public class GachaListCell : EnhancedScrollerCellView
{
    [HeaderAttribute("ガチャID")]
    public int mId;
    [HeaderAttribute("ガチャイメージ")]
    public Image mGachaBunnerImage;
    [HeaderAttribute("ガチャバッチ")]
    public Image mBachi;
    [HeaderAttribute("タイマー")]
    public Text mTextTimeLimit;
    [HeaderAttribute("限定回数イメージ")]
    public Image mLimitImage;
    [HeaderAttribute("限定回数テキスト")]
    public Text mLimitText;
    /// <summary>
    /// Each SetData replaces this subject, so callers must subscribe after SetData. The click
    /// handler reads the field at click time, so it publishes to the newest subject.
    /// </summary>
    public Subject<int> OnClickNode;


    [NonSerialized]
    public List<GameApi.APIGachaInfo> m_gachaInfoList;

	/// <summary>
	/// The time text and the badge start hidden; SetData shows them when they apply.
	/// </summary>
	void Awake() {
        OnClickNode = new Subject<int>();
        GetComponent<Button>().SetOnClick(null,_=> {
            OnClickNode.OnNext(mId);
        },false);
        mTextTimeLimit.gameObject.SetActive(false);
        mBachi.gameObject.SetActive(false);
    }

    public void SetData(GameApi.APIGachaInfo minfo, Sprite mSprite) {
        OnClickNode.Dispose();
        OnClickNode = null;
        OnClickNode = new Subject<int>();

        // With a null minfo, only the subject is replaced and the previous display stays.
        if (minfo != null)
        {
            SingletonBehaviour<ResourceMan>.i.GetBannerSpriteAsync(minfo.banner_small_img_id, delegate (Sprite spr)
            {
                // The sprite arrives later, so the callback checks that the image still exists
                // before assigning it.
                if (mGachaBunnerImage)
                {
                    mGachaBunnerImage.sprite = spr;
                }
            }, this.mGachaBunnerImage);

            mId = minfo.id;
            // An enablet_from of zero or less hides the time text.
            if (minfo.enablet_from > 0)
            {
                long reflectionTime = minfo.enebled_to - Util.UnixTime.Now();
                // Turning the remaining seconds into a DateTime and subtracting the epoch gives a
                // TimeSpan. For example, 90000 seconds shows "1日と01時間".
                TimeSpan reflectionSpan = Util.UnixTime.FromUnixTime(reflectionTime) - Util.UnixTime.FromUnixTime(0);
                mTextTimeLimit.gameObject.SetActive(true);
                mTextTimeLimit.text = "開催期間 : " + Util.UnixTime.FromUnixTime(minfo.enablet_from).ToString("yyyy/MM/dd") + "～" + Util.UnixTime.FromUnixTime(minfo.enebled_to).ToString("MM/dd") + "\n<color=red>残り " + reflectionSpan.Days + "日と" + reflectionSpan.Hours.ToString("00") + "時間" + "</color>";

                // A nonzero limit_time replaces the period text with only the time left until
                // limit_time, worked out the same way.
                if (minfo.limit_time != 0)
                {

                    long timeSpan = minfo.limit_time - Util.UnixTime.Now(); ;

                    DateTime limitTime = Util.UnixTime.FromUnixTime(minfo.limit_time);
                    DateTime nowTime = Util.UnixTime.FromUnixTime(Util.UnixTime.Now());

                    TimeSpan limitSpan = Util.UnixTime.FromUnixTime(timeSpan) - Util.UnixTime.FromUnixTime(0);
                    mTextTimeLimit.text = "<color=#FF3232FF>残り " + limitSpan.Days + "日と" + limitSpan.Hours.ToString("00") + "時間" + "</color>";
                }
                // An end year of 2030 shows the description instead and overrides both texts
                // above.
                if (Util.UnixTime.FromUnixTime(minfo.enebled_to).ToString("yyyy") == "2030")
                {
                    mTextTimeLimit.text = minfo.description;
                }
            }
            else
            {
                mTextTimeLimit.gameObject.SetActive(false);
            }

            mLimitImage.gameObject.SetActive(false);
            if (minfo.purchase_limit_count != 0)
            {
                mLimitImage.gameObject.SetActive(true);
                mLimitText.text = "限定" + minfo.purchase_limit_count + "回";
            }

            // The same split of draw_type bits as in GachaInfo.SetCostItem. The badge shows when a
            // ticket draw type is allowed and the player owns at least one matching ticket.
            List<GachaDrawType> drawTypeList = new List<GachaDrawType>();
            foreach (var value in Enum.GetValues(typeof(GachaDrawType)))
            {
                int res = minfo.draw_type & (int)value;
                if (res > 0)
                {
                    drawTypeList.Add((GachaDrawType)value);
                }
            }
            Debug.Log("draw_type:" + minfo.draw_type);
            Debug.Log("price_single:" + minfo.price_single);
            Debug.Log("price_ten:" + minfo.price_ten);
            Debug.Log("moneyType:" + minfo.moneyType);

            mBachi.gameObject.SetActive(false);
            foreach (GachaDrawType drawType in drawTypeList)
            {
                switch (drawType)
                {
                    case GachaDrawType.ItemDrawTen:
                        int ticketTenNum = 0;
                        GachaInfo.GetGachaTicketInfo(minfo.series_id, ItemEffectType.GachaTenShot, out ticketTenNum);
                        if (ticketTenNum >= 1) {
                            mBachi.gameObject.SetActive(true);
                        }
                        break;
                    case GachaDrawType.ItemDrawOne:
                        int ticketOneNum = 0;
                        GachaInfo.GetGachaTicketInfo(minfo.series_id, ItemEffectType.GachaOneShot, out ticketOneNum);
                        if (ticketOneNum >= 1) {
                            mBachi.gameObject.SetActive(true);
                        }
                        break;
                }
            }
        }
    }
}
