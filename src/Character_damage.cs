/// <summary>
/// The damage one crew member's skills did in a battle (VGQuestPlayerGear._trueDamage).
/// </summary>
public class Character_damage
{
    public int uid;
    public int damage;
}
