using UnityEngine;

/// <summary>
/// The movie scene's presenter; i is the live one, null when no movie scene is open.
/// </summary>
public class MovieScenePresenter : MonoBehaviour
{
    public static MovieScenePresenter i;

    public bool _isMoviePlaying;

    void Awake()
    {
        i = this;
    }
}
