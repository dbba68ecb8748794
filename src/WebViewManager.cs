using System;
using UnityEngine;

/// <summary>
/// Shows a web page: hands it to the system's browser, then calls back as when the page closes.
/// </summary>
public static class WebViewManager
{
    public static void Show(string aUrl, Action aOnClose = null)
    {
        Application.OpenURL(aUrl);
        if (aOnClose != null)
        {
            aOnClose();
        }
    }
}
