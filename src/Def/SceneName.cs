namespace Def
{
    /// <summary>
    /// Scene names as SceneMan.Push takes them.
    /// </summary>
    public static class SCENE_NAME
    {
        public const string HomeNew = "HomeNew";
        public const string Gacha = "Gacha";
        public const string GvGLobby = "GvGLobby";
        public const string EventRanking = "EventRanking";
    }
}
