// Stand-in for the Unity player (Unity engine): the stand-in-only class that runs frames, resets the world for tests
// and raises the application events. The console part (Find/Tree/Click/Type/Settle/Console) is in Console.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        public const float FrameTime = 1f / 30f;

        public static event Action OnReset;
        public static readonly List<Action> FrameHooks = new List<Action>();
        public static readonly Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>();
        public static readonly Dictionary<string, Action<string>> Commands = new Dictionary<string, Action<string>>();
        // Scene content the start knows the size of: "Type.field" of a serialized array of GameObjects or components
        // -> how many blank placeholder elements it gets (other arrays start empty); for a GameObject field, how many
        // children carrying its Host.PlaceholderTypes component it holds.
        public static readonly Dictionary<string, int> PlaceholderArrays = new Dictionary<string, int>();
        // "Type.field" of a template or reference declared as a base type (or a GameObject) -> the component its
        // prefab carries (ChatScenePresenter._ChatCell carries a ChatCellView); a prefab's name -> the component it
        // carries, where the name is not the component's ("FriendPopUp" carries a FriendPopUpContent).
        public static readonly Dictionary<string, Type> PlaceholderTypes = new Dictionary<string, Type>();
        // "Type.field" of a reference whose placeholder the scene would lay out -> its size (a list that fills the
        // screen; a new RectTransform is otherwise 100 x 100).
        public static readonly Dictionary<string, Vector2> PlaceholderSizes = new Dictionary<string, Vector2>();
        // "Type.field" of a placeholder, or "Type.field/child/..." of a child found below it -> how many blank children
        // (named "0", "1", ...) the scene gives it, ahead of the placeholders of its own fields.
        public static readonly Dictionary<string, int> PlaceholderChildren = new Dictionary<string, int>();
        // "Type.field" of a serialized value the scene or prefab sets (a cell height, say) -> that value.
        public static readonly Dictionary<string, object> PlaceholderValues = new Dictionary<string, object>();
        // "Type.field" of a reference the scene points at the component's own object (a popup's root, a row's own button).
        public static readonly HashSet<string> PlaceholderSelf = new HashSet<string>();
        // "Type.field" of a reference to an object that sits elsewhere in the scene, not inside the referrer: its
        // placeholder holds content as deep as a scene root's (the tower map's quest detail).
        public static readonly HashSet<string> PlaceholderRoots = new HashSet<string>();
        // "Type.field" of a reference the scene points at an object made before it elsewhere in the scene (a tutorial's
        // highlight switch on the button it highlights) -> that object's path from the scene's root; it gets the
        // referenced component where it has none.
        public static readonly Dictionary<string, string> PlaceholderRefs = new Dictionary<string, string>();
        // "Type.field" (the holder's own class, or the declaring one) of a reference to a prefab asset (a list's cell
        // template): its placeholder is a prefab outside the scene, as a loaded one is, not a child of the referrer.
        public static readonly HashSet<string> PlaceholderAssets = new HashSet<string>();
        // "Type.field" -> the settings the scene gives the placeholder made for that field (run when it is made), or the
        // object Host.PlaceholderRefs points it at.
        public static readonly Dictionary<string, Action<GameObject>> PlaceholderSetup = new Dictionary<string, Action<GameObject>>();
        // Prefab or scene name -> what it holds that code reads (components, children with their settings), added to
        // the blank prefab when it is made, or to the scene's root before its components.
        public static readonly Dictionary<string, Action<GameObject>> Content = new Dictionary<string, Action<GameObject>>();
        // "Type.field" of a reference -> the name of the scene object or prefab it points to (its copies are
        // "name(Clone)"); its holder keeps the field's name.
        public static readonly Dictionary<string, string> PlaceholderNames = new Dictionary<string, string>();
        public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

        // Stand-in only: the last URL given to Application.OpenURL, and whether Host.Quit ran.
        public static string LastOpenedUrl;
        public static bool QuitRequested { get; private set; }

        public static void Step() { Engine.Step(); }

        public static void RunFor(float seconds)
        {
            double end = Time.s_Unscaled + seconds - 1E-06;
            while (Time.s_Unscaled < end) Engine.Step();
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            double end = Time.s_Unscaled + maxSeconds - 1E-06;
            while (true)
            {
                if (cond()) return true;
                if (Time.s_Unscaled >= end) return false;
                Engine.Step();
            }
        }

        public static void Reset()
        {
            Engine.Reset();
            ResetNetworking();
            PlayerPrefs.DropCache();
            Debug.logger.logEnabled = true;
            QuitRequested = false;
            LastOpenedUrl = null;
            Action r = OnReset;
            if (r != null) r();
        }

        // Stand-in only: the platform's focus, pause and quit notifications.
        public static void SetFocus(bool focus)
        {
            Application.RaiseFocus(focus);
            Engine.SendApplicationMessage("focus", focus);
        }

        public static void SetPause(bool pause) { Engine.SendApplicationMessage("pause", pause); }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Application.RaiseQuitting();
            Engine.SendApplicationMessage("quit", null);
            PlayerPrefs.Save();
        }

        static partial void ResetNetworking();
    }
}
