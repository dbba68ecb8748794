/*
 * SceneEnd moves TutorialMan on to its next tutorial step.
 */
using UnityEngine;

public class GachaPerformanceTutorialManager : MonoBehaviour
{
    public void SceneEnd()
    {
        TutorialMan.NextTutorial();
    }
}
