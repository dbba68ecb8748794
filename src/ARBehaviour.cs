using UnityEngine;

/// <summary>
/// Base of the game's UI behaviours.
/// </summary>
public class ARBehaviour : MonoBehaviour
{
}
