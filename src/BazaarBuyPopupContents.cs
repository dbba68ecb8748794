/*
 * Fills a bazaar purchase popup with one part's cell view and hides that cell's own buy button.
 */
using UnityEngine;
using UniRx;
using DB.Master;

public class BazaarBuyPopupContents : MonoBehaviour
{
    [SerializeField] 
    private Instantiater objInstantiater;

    void Start()
    {
        
    }

    /// <summary>
    /// Expects objInstantiater to have already created an object that carries a BazaarOpenCellView.
    /// </summary>
    public void SetParts(TParts p)
    {
        var _opencell = objInstantiater._GoInst.GetComponent<BazaarOpenCellView>();
        _opencell.SetParts(p);
        _opencell.HideBuyButton();
    }

    void Update()
    {
        
    }
}
