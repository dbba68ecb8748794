/*
 * Flips a shared static auto flag through AutoSwtich; while the manager reports battle and the
 * flag is on, Update counts _time down one per frame from 60 and refills it at zero.
 */
using UnityEngine;

public class VGQuestAutoMan : MonoBehaviour
{
    public VGQuestSkillButtonMan _skill;
    public VGQuestTPSManager _mgr;
    private readonly int _coolTime = 60;
    private int _time;
    [Button("AutoSwtich")]
    public int AutoButton;

    public static bool _auto = false;

    public static void AutoSwtich()
    {
        _auto = !_auto;
    }

    private void Start()
    {
        _time = _coolTime;
    }

    private void Update()
    {
        if (_mgr._battleState == VGQuestTPSManager.State.battle && _auto)
        {
            _time--;
        }
        if (_time <= 0)
        {
            _time = _coolTime;
        }
    }
}
