using System;
using UnityEngine;

/// <summary>
/// Shows a web page: hands it to the system's browser, then calls back as when the page closes
/// (the browser reports no load error, so aOnError is not called).
/// </summary>
public static class WebViewManager
{
    public static void Show(string aUrl, Action aOnClose = null, Action aOnError = null)
    {
        Application.OpenURL(aUrl);
        if (aOnClose != null)
        {
            aOnClose();
        }
    }
}
