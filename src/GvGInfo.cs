using System;

/// <summary>
/// The area battle's state as the client knows it.
/// </summary>
public static class GvGInfo
{
    /// <summary>
    /// Goes on (aNext) unless the area battle is starting now (UnionTimeManager's cycle at battle),
    /// in which case the player is told so first.
    /// </summary>
    public static void CheckGvgSrtart(Action aNext)
    {
        if (UnionTimeManager._cycleType == Def.Enum.UnionCycleType.InBattle)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "連合戦が始まりました。", "OK", p =>
            {
                p.Close();
                aNext();
            });
            return;
        }
        aNext();
    }
}
