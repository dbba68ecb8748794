/// <summary>
/// A quest's state as the server reports it. The screens built so far only hold lists of it.
/// </summary>
public class QuestInfo
{
}
