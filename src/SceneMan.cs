using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens scenes as a stack of names and arguments. Each scene is loaded behind a fade; its
/// SceneBehaviour gets LoadPreparation, is waited for until its load jobs are done (then the
/// loading tips go), gets the common UI it asks for, then OnLoaded. A scene loaded without
/// SceneMan (the first one) is taken as the bottom of the stack.
/// </summary>
public class SceneMan : SingletonBehaviour<SceneMan>
{
    public string _currentSceneName;
    public SceneBehaviour _curLoadedScene;

    private readonly List<KeyValuePair<string, object>> _Stack = new List<KeyValuePair<string, object>>();
    private string _LoadingSceneName;

    protected override void Awake()
    {
        base.Awake();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    protected override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnDestroy();
    }

    /// <summary>
    /// Opens the scene on top of the current one. pushOld false or destroyCurrent opens it in place
    /// of the current one; ishome starts the stack again from it (back does not return through the
    /// scenes before). Loading is always done behind the fade, so async, allowBack, isAnimation and
    /// isSupressBGM change nothing here.
    /// </summary>
    public static void Push(string name, object argument = null, bool pushOld = true, bool async = true, bool allowBack = true, bool ishome = false, bool destroyCurrent = false, bool isAnimation = true, bool isSupressBGM = false)
    {
        if (ishome)
        {
            i._Stack.Clear();
        }
        else if ((!pushOld || destroyCurrent) && i._Stack.Count > 0)
        {
            i._Stack.RemoveAt(i._Stack.Count - 1);
        }
        i._Stack.Add(new KeyValuePair<string, object>(name, argument));
        i.StartCoroutine(i.Load(name));
    }

    /// <summary>
    /// Opens the scene under the current one again, with its argument.
    /// </summary>
    public static void Pop()
    {
        if (i._Stack.Count < 2)
        {
            return;
        }
        i._Stack.RemoveAt(i._Stack.Count - 1);
        i.StartCoroutine(i.Load(i._Stack[i._Stack.Count - 1].Key));
    }

    /// <summary>
    /// Pop as the garage calls it; the common UI comes back with the scene under it in any case, so
    /// backToCommon changes nothing here.
    /// </summary>
    public static void Pop(bool backToCommon)
    {
        Pop();
    }

    /// <summary>
    /// Pop that hands aArgument (when given) to the scene under the current one. Loading is always
    /// done behind the fade, so the other flags change nothing here.
    /// </summary>
    public static void Pop(bool aIsFade, bool aAsync, object aArgument, bool aIsAnimation)
    {
        if (i._Stack.Count >= 2 && aArgument != null)
        {
            int under = i._Stack.Count - 2;
            i._Stack[under] = new KeyValuePair<string, object>(i._Stack[under].Key, aArgument);
        }
        Pop();
    }

    /// <summary>
    /// Replace with two flags from the callers that pass them; they change nothing, as Push's.
    /// </summary>
    public static void Replace(string name, object argument, bool aPushOld, bool aAsync)
    {
        Replace(name, argument);
    }

    public static void Replace(string name, object argument = null)
    {
        if (i._Stack.Count > 0)
        {
            i._Stack.RemoveAt(i._Stack.Count - 1);
        }
        Push(name, argument);
    }

    /// <summary>
    /// Opens a scene over the current one (in the game, loaded additively); here it is pushed like any other.
    /// </summary>
    public static void PushAdditive(string name, object argument = null, bool pushOld = true, bool async = true, bool allowBack = true)
    {
        Push(name, argument, pushOld, async, allowBack);
    }

    private IEnumerator Load(string aName)
    {
        bool faded = false;
        FadeMan.i.StartFadeOut(() => faded = true);
        yield return new WaitUntil(() => faded);
        LoadingMan.i._sceneLoadProgress = 0f;
        _LoadingSceneName = aName;
        SceneManager.LoadScene(aName);
    }

    private void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        if (aScene.name != _LoadingSceneName)
        {
            if (aMode == LoadSceneMode.Additive)
            {
                return;
            }
            _Stack.Clear();
            _Stack.Add(new KeyValuePair<string, object>(aScene.name, null));
        }
        _LoadingSceneName = null;
        _currentSceneName = aScene.name;
        _curLoadedScene = null;
        foreach (GameObject root in aScene.GetRootGameObjects())
        {
            if (_curLoadedScene == null)
            {
                _curLoadedScene = root.GetComponent<SceneBehaviour>();
            }
        }
        StartCoroutine(Prepare(_curLoadedScene, _Stack[_Stack.Count - 1].Value));
    }

    private IEnumerator Prepare(SceneBehaviour aScene, object aArgument)
    {
        if (aScene != null)
        {
            aScene._argument = aArgument;
            aScene.LoadPreparation(aArgument);
            yield return new WaitUntil(() => aScene == null || aScene._isLoadPreparationDone);
        }
        LoadingMan.i._sceneLoadProgress = 1f;
        LoadingMan.i.HideLoadingTips();
        if (aScene == null)
        {
            FadeMan.i.StartFadeIn();
            yield break;
        }
        if (CommonUIMan.i == null)
        {
            Instantiate(Resources.Load<GameObject>("Prefab/CommonUIMan"));
        }
        CommonUIMan.i.SetSceneUI(aScene);
        aScene.OnLoaded(aArgument);
    }
}
