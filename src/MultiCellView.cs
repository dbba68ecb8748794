/*
 * A scroller cell that shows character icons on its btnTargets buttons and reports a tapped
 * character through OnClicData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MultiCellView : EnhancedNode
{
    void Awake()
    {
        OnSetObjData.Subscribe(obj =>
        {
            if (obj != null)
            {
                Debug.Log(obj);

                var i = 0;

                // The data must be a List<object>, or the cast throws.
                var listTChara = (List<object>)obj;
                if (listTChara != null)
                {
                    foreach (var item in listTChara)
                    {
                        var chara = item as TChara;
                        // Only TChara items take a button, so other items leave no gap. For
                        // example, [chara, other, chara] fills buttons 0 and 1.
                        if (chara != null)
                        {
                            var image = btnTargets[i].GetComponent<Image>();
                            SingletonBehaviour<ResourceMan>.i.SetCharaIcon(chara.Id, image);
                            btnTargets[i].gameObject.SetActive(true);
                            btnTargets[i].SetOnClick(chara, tt => { OnClicData.OnNext(tt); });
                            i++;
                        }
                    }
                }
            }
        }).AddTo(this);
    }
}
