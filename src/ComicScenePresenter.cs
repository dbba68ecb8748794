/// <summary>
/// The story comic scene's presenter (only what the tutorial calls): the comics by name, and
/// opening one.
/// </summary>
public class ComicScenePresenter : SceneBehaviour
{
    public enum ComicType
    {
        Opening,
        Opening2,
        InputName,
        BeforGacha,
        Comic12,
        AfterQuest,
        Comic13,
        Comic15,
        Comic16,
        Comic29,
        Comic_ReleaseGuild,
        Comic_Garage,
    }

    /// <summary>
    /// Opens the comic scene with that comic.
    /// </summary>
    public static void StartComic(ComicType aType)
    {
        SceneMan.Push("Comic", aType);
    }
}
