/// <summary>
/// The GvG lobby (scene "UnionLobby"): the area it is entered for, and how the result screen was
/// opened.
/// </summary>
public class UnionLobby
{
    public enum CallType
    {
        Area,
    }

    public static int _areaId;
}
