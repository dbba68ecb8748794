// Stand-in for UniClipboard (the system clipboard plug-in), written from its callers: the clipboard is
// text is kept and what is copied is logged.
public static class UniClipboard
{
    static string s_Text = string.Empty;

    public static void SetText(string text)
    {
        s_Text = text ?? string.Empty;
        UnityEngine.Debug.Log("UniClipboard: copied " + s_Text);
    }
}
