// Stand-in for EasyTouch (HedgehogTeam.EasyTouch.EasyTouch, Gesture), written from the game's callers.
// There is no touch device here: the gesture events are raised by no input.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>What a gesture did: the pinch's change and the swipe's movement.</summary>
    public class Gesture
    {
        public float deltaPinch;
        public Vector2 swipeVector;
    }

    public class EasyTouch : MonoBehaviour
    {
        public delegate void GestureHandler(Gesture gesture);

        public static event GestureHandler On_PinchIn;
        public static event GestureHandler On_PinchOut;
        public static event GestureHandler On_Swipe;
    }
}
