/// <summary>
/// The parts merge scene ("CustomizePartsMerge"). Its screen is not in the project; the material
/// select popup names its list of required parts.
/// </summary>
public class CustomizePartsMergeScenePresenter : SceneBehaviour
{
    /// <summary>The parts a merge asks for.</summary>
    public class RequiredParts
    {
    }
}
