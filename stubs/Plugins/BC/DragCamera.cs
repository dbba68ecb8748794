// Stand-in for the BC DragCamera plug-in (a camera rig dragged by touch), written from the game's
// callers: the latest one woken is `i`; a drag moves the rig (the camera's parent) while enabled.
using UnityEngine;

namespace BC
{
    public class DragCamera : MonoBehaviour
    {
        public static DragCamera i;

        void Awake()
        {
            i = this;
        }
    }
}
