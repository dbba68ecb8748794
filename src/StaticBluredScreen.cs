using UnityEngine;

/// <summary>
/// The blurred still of the screen behind a result or popup.
/// </summary>
public class StaticBluredScreen : MonoBehaviour
{
    /// <summary>
    /// Shows the still behind the popup (nothing is drawn here, so the still is the object itself).
    /// </summary>
    public void Capture()
    {
        gameObject.SetActive(true);
    }

    public void Release()
    {
        gameObject.SetActive(false);
    }
}
