namespace DB.Master
{
    /// <summary>
    /// m_character.type: what a character row is (only playable crews are Character).
    /// </summary>
    public enum CharacterType
    {
        Character = 1,
    }
}
