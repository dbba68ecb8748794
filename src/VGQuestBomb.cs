/*
 * Clears the bomb count label on start and returns the reactive bomb count, which nothing here
 * changes from zero.
 */
using UnityEngine;
using UniRx.Toolkit;
using UniRx;
using UnityEngine.UI;


public class VGQuestBomb : MonoBehaviour
{
    public VGQuestPlayerGear _player;
    public Text _bombCount;

    private IntReactiveProperty _bomb = new IntReactiveProperty();

    void Start()
    {
        _bombCount.text = string.Empty;
      
    }
    //現在のボムの数を返す。
    public int GetBomb()
    {
        return _bomb.Value;
    }
}
