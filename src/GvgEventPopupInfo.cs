/// <summary>
/// Data for an event popup: character id and level plus head, tail and replacement message strings.
/// </summary>
public class GvgEventPopupInfo
{
    public int chara_id;         //キャラID
    public int chara_lv;         //キャラレベル
    public string message_head = string.Empty;     // メッセージヘッド
    public string message_tail = string.Empty;     // メッセージテール
    public string dialog_message = string.Empty;   // 差し替えテキストメッセージ
}
