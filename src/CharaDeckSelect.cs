/// <summary>
/// The crew deck selection popup; the garage's back closes it while it is open.
/// </summary>
public class CharaDeckSelect : SingletonBehaviour<CharaDeckSelect>
{
}
