using UnityEngine;

/// <summary>
/// The blurred still of the screen behind a result or popup.
/// </summary>
public class StaticBluredScreen : MonoBehaviour
{
}
