/*
 * Runs a sequence of masks in order. Each switch's MaskOn gets a callback that advances the index
 * and masks the next one, and after the last mask the callback given to TutorialStart runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class TutorialButtonMaskGroup : MonoBehaviour {

    [SerializeField]
    private TutorialButtonMaskSwitch[] m_maskSwitch;

    private int m_maskClsCount;

    private System.Action m_callback;

    //マスクする項目をシーン内のオブジェクトとして配置してから変数に設定してね
    //マスク後の挙動も設定してね

    //エディタでtutorialStartButton変数のエディタボタンを表示させ TutorialStartButton()を実行できるようにする
    [Button("TutorialStartButton")]
    public int tutorialStartButton;

    public void TutorialStartButton()
    {
        
        TutorialStart(() => Debug.Log("終了"));
    }

    /// <summary>
    /// マスクを開始する
    /// </summary>
    public void TutorialStart(System.Action callback)
    {
        m_callback = callback;
        m_maskClsCount = 0;
        MaskOn();
    }

    /// <summary>
    /// 1回マスクする
    /// </summary>
	public void MaskOn () {
        // This range check also covers an empty array, where Length - 1 is -1, so the final
        // callback runs at once.
        if (m_maskClsCount >= 0 && m_maskClsCount <= m_maskSwitch.Length - 1)
        {
            //マスクされるボタンを押すたびに次のステップへ進む
            m_maskSwitch[m_maskClsCount].MaskOn(() =>
            {
                m_maskClsCount++;
                MaskOn();
            });
        }
        else {
            if (m_callback != null)
            {
                m_callback();
            }
        }
	}
}
