// Stand-in for UnityEngine.SceneManagement (Unity engine), written from its callers. A scene is the root object
// named after it, carrying the component types Host.Scenes lists. LoadScene applies at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }
        public string name { get { return Engine.SceneInfo(m_Handle)?.name; } }
        public bool isLoaded { get { return Engine.SceneInfo(m_Handle)?.isLoaded ?? false; } }
        public bool IsValid() { return Engine.SceneInfo(m_Handle) != null; }

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Engine.LiveRoots()) if (g.m_Scene.m_Handle == m_Handle) list.Add(g);
            return list.ToArray();
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public bool Equals(Scene other) { return m_Handle == other.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return Engine.ActiveSceneForNew(); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded) return false;
            Scene old = Engine.activeScene;
            Engine.activeScene = scene;
            if (old != scene) { Action<Scene, Scene> h = activeSceneChanged; if (h != null) Engine.Guard(() => h(old, scene)); }
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Load(sceneName, mode); }

        internal static void Unload(Scene scene)
        {
            Engine.SceneData d = Engine.SceneInfo(scene.handle);
            if (d == null || !d.isLoaded) return;
            foreach (GameObject g in scene.GetRootGameObjects()) Engine.DestroyNow(g);
            d.isLoaded = false;
            Engine.scenes.Remove(d);
            if (Engine.activeScene == scene)
            {
                Engine.activeScene = default(Scene);
                if (Engine.scenes.Count > 0) SetActiveScene(new Scene(Engine.scenes[0].handle));
            }
            Action<Scene> h = sceneUnloaded;
            if (h != null) Engine.Guard(() => h(scene));
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Engine.SceneData d in Engine.scenes.ToArray()) Unload(new Scene(d.handle));
            }
            Scene scene = Engine.NewScene(sceneName, true);
            if (mode == LoadSceneMode.Single) SetActiveScene(scene);
            Type[] types;
            // A name missing from Host.Scenes still gives a loaded, empty scene here, while Unity
            // logs an error and loads nothing for a scene that is not in the build.
            if (!Host.Scenes.TryGetValue(sceneName, out types))
            {
                Debug.Log("Scene '" + sceneName + "' is not in Host.Scenes; loaded empty");
                types = new Type[0];
            }
            Scene keep = Engine.activeScene;
            Engine.activeScene = scene;
            var root = new GameObject(sceneName);
            if (Host.Content.TryGetValue(sceneName, out Action<GameObject> content)) content(root);
            root.m_SceneRoot = true;
            if (keep.IsValid() && keep.isLoaded) Engine.activeScene = keep;
            foreach (Type t in types) root.AddComponent(t);
            Action<Scene, LoadSceneMode> h = sceneLoaded;
            if (h != null) Engine.Guard(() => h(scene, mode));
        }
    }
}
