using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tower's floor list (the player's floor and the top players), over the tower map.
/// </summary>
public class HierarchyPopupContent : MonoBehaviour
{
    public Text txtCapturedHierarchy;
    // Runs when a user profile opened from this list closes.
    public Action onCloseUserProfile;

    public bool IsPop { get { return gameObject.activeSelf; } }

    public void Init(EventTowerUserInfoData aInfo, List<DB.Master.m_quest> aQuests)
    {
        txtCapturedHierarchy.text = aInfo.capturedHierarchy + "/" + aQuests.Count;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
