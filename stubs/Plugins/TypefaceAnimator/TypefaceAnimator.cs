// Stand-in for the TypefaceAnimator plug-in (a per-character text animation component), written
// from the game's callers: they only fetch it, so it holds nothing.
using UnityEngine;

public class TypefaceAnimator : MonoBehaviour
{
}
