// Stand-in for UnityEngine.Input (Unity engine), written from its callers. There is no pointer or keyboard here:
// no mouse buttons, no typed text (taps come through Host.Click instead).
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static string inputString { get { return string.Empty; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
    }
}
