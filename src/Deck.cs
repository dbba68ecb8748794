/// <summary>
/// A crew deck for a quest (SupportListPopUpContent holds one; QuestInfoPopUpContent's job grows it).
/// </summary>
public class Deck
{
}
