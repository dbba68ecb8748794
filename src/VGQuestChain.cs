using UniRx;
using UnityEngine;
using UnityEngine.UI;



public class VGQuestChain : MonoBehaviour
{
    public VGQuestEnemyGenerator _enemy_mgr;
    public Text _chain_text;
    
    private IntReactiveProperty _chain = new IntReactiveProperty();
    
    /// <summary>
    /// The text stays empty until the first nonzero chain value, and a drop back to zero leaves the
    /// last number showing.
    /// </summary>
    void Start()
    {
        _chain_text.text = string.Empty;
        
        _enemy_mgr._chain.Subscribe(x => _chain.Value = x);
        
        _enemy_mgr._chain.Where(x => x != 0).Subscribe(x =>
        {
            _chain_text.text = string.Empty + x;
        });
    }

    /// <summary>
    /// _chain mirrors _enemy_mgr._chain, which is also the source of the displayed value.
    /// </summary>
    public int GetChain()
    {
        return _chain.Value;
    }
}
