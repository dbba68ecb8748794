/// <summary>
/// A player's place in the GvG-sim cycle, as the server numbers it.
/// </summary>
public enum GvGStateType
{
    /// <summary>Not entered.</summary>
    None = 0,
    /// <summary>Entered, waiting for the matching.</summary>
    InEntry = 1,
    /// <summary>Matched: the battle server and battle are known.</summary>
    EndMatching = 2,
    /// <summary>The battle is open.</summary>
    InOpen = 3,
    /// <summary>The battle is over and its result not yet confirmed.</summary>
    ResultUnconfirm = 4,
}
