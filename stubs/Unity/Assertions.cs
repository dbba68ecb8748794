// Stand-in for the UnityEngine.Assertions namespace (Unity engine): the files import it and call none of its members.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
