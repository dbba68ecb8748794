using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 連勝数 (1位記録更新回数) の表示.
/// </summary>
public class WinCount : MonoBehaviour
{
    public Text txtNumber;

    public void SetNumber(int aNumber)
    {
        txtNumber.text = aNumber.ToString();
    }
}
