/*
 * Guides the first-quest and expedition tutorials on the area map. When TutorialMan reports either
 * step, TutorialAction locks the common UI and the drag camera, masks the first-area button with a
 * speech-balloon text, and unlocks both when the mask callback fires. The two checks are
 * independent, so both masks are requested if both conditions hold.
 */
using UnityEngine;

public class QuestMapSceneTutorialManager : MonoBehaviour
{
    [SerializeField]
    BC.DragCamera m_dragCamera;

    [SerializeField]
    TutorialButtonMaskSwitch m_area1Button;

    public void Awake()
    {
        // Buttons are disabled as soon as this object wakes; the presenter's OnLoaded calls
        // AllEnableButton before it calls TutorialAction.
        CommonUIMan.i.AllDisableButton();
    }

    // カントウのマップ上のボタンにマスク
    public void Area1ButtonMask(System.Action callback)
    {
        m_area1Button.fukidashiText = "カントウ地方へ\n行くわよ！";

        m_area1Button.MaskOn(() =>
        {
            if (callback != null) callback();
        }, true);
    }

    public void ExpeditionButtonMask(System.Action callback)
    {
        CommonUIMan.i.AllDisableButton();
        // Unlike the first-quest mask, the expedition mask also disables the map scene's own
        // buttons, passing the area-1 button object along.
        TutorialMan.DisableSceneButton<QuestMapScenePresenter>(m_area1Button.gameObject);
        m_area1Button.fukidashiText = "カントウ地方を\n選択して！";

        m_area1Button.MaskOn(() =>
        {
            if (callback != null) callback();
        }, true);
    }

    public void TutorialAction()
    {
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.QuestStage1)
        {
            CommonUIMan.i.AllDisableButton();
            m_dragCamera.enabled = false;

            Area1ButtonMask(() =>
            {
                CommonUIMan.i.AllEnableButton();
                m_dragCamera.enabled = true;
            });
        }

        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
        {
            CommonUIMan.i.AllDisableButton();
            m_dragCamera.enabled = false;

            ExpeditionButtonMask(() =>
            {
                CommonUIMan.i.AllEnableButton();
                m_dragCamera.enabled = true;
            });
        }
    }
}
