/// <summary>
/// One notice of the notice list (GameApi.GetNoticeInfo).
/// </summary>
public class NoticeInfo
{
    public int uid;
    public int notice_type;
    public int order;
    /// <summary>
    /// 1 while unread.
    /// </summary>
    public int un_read;
    public string msg = string.Empty;
    public string link = string.Empty;
    public string date_at = string.Empty;
    public int subtype;
}
