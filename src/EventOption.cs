using System.Collections.Generic;

/// <summary>
/// m_event.option: the event's options as its JSON object gives them (empty when none).
/// </summary>
public class EventOption
{
    public Dictionary<string, object> values = new Dictionary<string, object>();

    public static EventOption CreateJson(string aJson)
    {
        var option = new EventOption();
        if (!string.IsNullOrEmpty(aJson))
        {
            var dic = MiniJSON.Json.Deserialize(aJson) as Dictionary<string, object>;
            if (dic != null)
            {
                option.values = dic;
            }
        }
        return option;
    }
}
