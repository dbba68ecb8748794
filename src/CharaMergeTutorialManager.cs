/// <summary>
/// The training-center tutorial's steps in crew storage (the crew list's training button starts
/// it).
/// </summary>
public static class CharaMergeTutorialManager
{
    /// <summary>
    /// Once the crews to pick as materials are shown, the finger points at the first one. Runs
    /// once.
    /// </summary>
    public static void CharaIcons()
    {
        CharaCellView._OnCharaTweenDone = null;
        var lList = NewCharaListPopUpContents.i;
        var lCell = lList._Scroller.GetComponentInChildren<CharaCellView>();
        if (lCell)
        {
            lList._fingerOne.transform.position = lCell.transform.position;
        }
        lList._fingerOne.gameObject.SetActive(true);
    }
}
