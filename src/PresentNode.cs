/*
 * Binds one present to a reusable list node. SetData discards the subscriptions of any earlier
 * call, subscribes to the node's data stream to fill dates, title and reward slots, forwards the
 * select toggle to OnSelect, and finally stores the present as the node's data.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class PresentNode : EnhancedNode
{
	public GameObject goContent;
	public PossessionItem[] pis ;
	public Text txtTitle;
	public Text txtHaifuDate;
	public Text txtLimitDate;
	public Toggle toggleSelect;

	public CompositeDisposable compositeDisposables;

	public Action<bool> OnSelect;
	public void SetData(PresentInfo info)
	{
		// Without this, a reused node would keep handlers from earlier SetData calls, each
		// redrawing slots and firing OnSelect again.
		if(compositeDisposables != null){
			compositeDisposables.Dispose();
			compositeDisposables = null;
		}

		compositeDisposables = new CompositeDisposable();
		
		OnSetObjData.Subscribe((data)=>{

			// Every slot is hidden first, so leftover slots from a previous present stay hidden
			// when this one has fewer rewards. All slots stay hidden for null or non-PresentInfo
			// data.
			for(int i = 0;i < pis.Length; i++){
				pis[i].gameObject.SetActive(false);
			}
			if(data == null) return;
			var p = data as PresentInfo;
			int num = 0;

			if(p == null) return;
				if(p.DistributionDate > 0){
					txtHaifuDate.text = "配布:"+Util.UnixTime.FromUnixTime(p.DistributionDate).ToString("yyyy/MM/dd");

				}
				if(p.LmitTime > 0){
					txtLimitDate.text = "期限:"+Util.UnixTime.FromUnixTime(p.LmitTime).ToString("yyyy/MM/dd HH:mm");
				}
				if(p.Msg != string.Empty){
					txtTitle.text = p.Msg;
				}
				// Slots fill in a fixed order: coin, aura stone, items, materials, parts,
				// characters. The first argument of Set gives the kind. With three slots, 100
				// coins and two items give coin, item, item, and a further material hits the
				// length check and is dropped.
				if(p.mny_coin > 0){
					pis[num].gameObject.SetActive(true);
					pis[num].Set(0,0,(int)p.mny_coin,false);
					num++;
				}
				if(p.mny_aura_stone > 0){
					pis[num].gameObject.SetActive(true);
					pis[num].Set(0,1,(int)p.mny_aura_stone,false);
					num++;
				}
				if(p.Items.Count > 0){
					foreach(var iit in p.Items){
						if(pis.Length <= num)break;
						pis[num].gameObject.SetActive(true);
						pis[num].Set(1,iit.Id,iit.Count,false);
						num++;
					}
				}
				if(p.Materials.Count > 0){
					foreach(var mit in p.Materials){
						if(pis.Length <= num)break;
						pis[num].gameObject.SetActive(true);
						pis[num].Set(2,mit.Id,mit.Count,false);
						num++;
					}
				}
				if(p.Parts.Count > 0){
					foreach(var mit in p.Parts){
						if(pis.Length <= num)break;
						pis[num].gameObject.SetActive(true);
						pis[num].Set(4,mit.Id,mit.Count,false);
						num++;
					}
				}
				if(p.Chara.Count > 0){
					foreach(var cit in p.Chara){
						if(pis.Length <= num)break;
						pis[num].gameObject.SetActive(true);
						pis[num].Set(5,cit.Id,cit.Count,false);
						num++;
					}
				}
				
		}).AddTo((compositeDisposables));

		toggleSelect.OnValueChangedAsObservable().Subscribe((x)=>{
			if(OnSelect != null){
				OnSelect(x);
			}
		}).AddTo((compositeDisposables));
		NodeObjInfo = info;
	}
}
