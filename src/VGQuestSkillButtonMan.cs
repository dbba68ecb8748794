using UnityEngine;

/// <summary>
/// The battle's skill buttons (VGQuestAutoMan holds them).
/// </summary>
public class VGQuestSkillButtonMan : MonoBehaviour
{
}
