/*
 * End pushes the QuestResult scene through SceneMan when it is called.
 */
using UnityEngine;

public class VGQuestDebugEnd : MonoBehaviour
{
    public void End()
    {
        
        SceneMan.Push("QuestResult", null, true,true);
    }
}
