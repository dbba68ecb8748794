/*
 * A scroller cell that fills a row of material slots from a list given as node data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MaterialView : EnhancedNode
{

    [SerializeField]
    UIMaterial[] materials;

    void Awake()
    {
        OnSetObjData.Subscribe(obj =>
        {
            if (obj != null)
            {
                Debug.Log(obj);

                var i = 0;

                var listTChara = (List<object>)obj;
                if (listTChara != null)
                {
                    // Items go to slots in order, so the list must be no longer than materials. An
                    // item that is not an m_material is passed on as null.
                    foreach (var item in listTChara)
                    {
                        var materialInfo = item as DB.Master.m_material;

                        materials[i].SetData(materialInfo);
                        i++;
                    }
                }
            }
        }).AddTo(this);
    }
}
