using UnityEngine;

/// <summary>
/// The home scene's presenter. Instance is the open home, null elsewhere.
/// </summary>
public class Home : SceneBehaviour
{
    public static Home Instance;

    public HomeTutorialManager _tutorial;

    /// <summary>
    /// Set once the home's opening event (its tutorial step) has run.
    /// </summary>
    public bool _isSceneOpenEventDone;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
