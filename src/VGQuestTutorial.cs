using System;
using System.Collections.Generic;

/// <summary>
/// The tutorial steps on the quest result: each step runs its event and waits _timer seconds (a
/// tap ends the wait; a negative _timer waits for _C). _R is the result they act on.
/// </summary>
public class VGQuestTutorial : IDisposable
{
    public class TutorialEvent
    {
        public float _timer;
        public Action _event;
    }

    public QuestBattleResult _R;

    /// <summary>
    /// Goes on to the next step.
    /// </summary>
    public Action _C;

    /// <summary>
    /// The first quest's result: after a look at the summary the OK button comes back.
    /// </summary>
    public List<TutorialEvent> GetQuestResult()
    {
        return new List<TutorialEvent>
        {
            new TutorialEvent { _timer = 1f, _event = () => { } },
            new TutorialEvent { _timer = 0f, _event = () => _R.btnOK.gameObject.SetActive(true) },
        };
    }

    /// <summary>
    /// The expedition tutorial's result: the same, the OK button back at the end.
    /// </summary>
    public List<TutorialEvent> GetExpeditionResult()
    {
        return GetQuestResult();
    }

    public void Dispose()
    {
        _R = null;
        _C = null;
    }
}
