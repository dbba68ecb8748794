using UnityEngine;

/// <summary>
/// The battle's manager; i is the one in the running battle, null outside a battle.
/// </summary>
public class VGQuestTPSManager : MonoBehaviour
{
    public static VGQuestTPSManager i;

    /// <summary>
    /// The quest the next battle runs as the tutorial's demo; 0 for none.
    /// </summary>
    public static int _demoQuestId;

    public static void StartDemoQuest(int aQuestId)
    {
        _demoQuestId = aQuestId;
    }

    /// <summary>
    /// Opens the battle scene.
    /// </summary>
    public static void PushSceneToQuestTPS()
    {
        SceneMan.Push("QuestTPS");
    }

    void Awake()
    {
        i = this;
    }
}
