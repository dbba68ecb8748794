using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bazaar row: a part's name, HQ, price and listing date. Its button (btnBuy, the node's target
/// button) buys in the market list, cancels in the player's listings and sells in the selection.
/// </summary>
public class BazaarOpenCellView : EnhancedNode
{
    [SerializeField]
    private Text txtName;
    [SerializeField]
    private Text txtHq;
    [SerializeField]
    private Text txtPrice;
    [SerializeField]
    private Text txtDate;
    [SerializeField]
    private Button btnBuy;

    void Awake()
    {
        OnSetObjData.Subscribe(obj => SetParts((TParts)obj)).AddTo(this);
    }

    public void SetParts(TParts p)
    {
        txtName.text = p._mParts._fullName1Line;
        txtHq.text = "HQ" + p.HQ;
        txtPrice.text = p.BazaarPrice.ToString("N0");
        txtDate.text = p.BazaarDate;
    }

    public void HideBuyButton()
    {
        btnBuy.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the price and the button under it.
    /// </summary>
    public void HideBottom()
    {
        txtPrice.gameObject.SetActive(false);
        HideBuyButton();
    }

    public void HideDate()
    {
        txtDate.gameObject.SetActive(false);
    }
}
