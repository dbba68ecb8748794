/*
 * Shows one event banner row in an EnhancedScroller list; SetData writes the data's numeric _id
 * into the _id Text label.
 */
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class EventBannarCellView : EnhancedScrollerCellView
{
    public Text _id;

    Button _btnHoge;

    public btnEventBannarDelegate _btnEventBannarDelegate;

    public void SetData(EventBannarData data)
    {
        _id.text = data._id.ToString();
    }

    void Start()
    {
        _btnHoge = GetComponent<Button>();
        _btnHoge.SetOnClick(null, _ =>
        {
        });
    }
}

public class EventBannarData
{
    public int _id;
}
