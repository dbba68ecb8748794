using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The event's clear animation (the tower's last floor taken); its close button ends it.
/// </summary>
public class AnimateEventClear : MonoBehaviour
{
    public Text txtEventName;
    public Button btnClose;

    public void Open(DB.Master.m_event aEvent, Action aOnClose)
    {
        txtEventName.text = aEvent.name;
        gameObject.SetActive(true);
        btnClose.SetOnClick(_ =>
        {
            gameObject.SetActive(false);
            if (aOnClose != null)
            {
                aOnClose();
            }
        });
    }
}
