// Stand-in for the Exploder plug-in (breaks a model into flying fragments), written from its
// callers: nothing is cut or thrown here; ExplodeObject hides the target's renderers, so the model
// is gone from view as after a real explosion. The force and fragment settings are kept only.
using UnityEngine;

namespace Exploder
{
    public class ExploderObject : MonoBehaviour
    {
        public float Radius;
        public float Force;
        public bool UseForceVector;
        public Vector3 ForceVector;
        public int TargetFragments;

        public void ExplodeObject(GameObject obj)
        {
            foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true))
            {
                r.enabled = false;
            }
        }
    }

    // The slow motion after a break; its time is kept only (time runs at its usual speed here).
    public class ExploderSlowMotion : MonoBehaviour
    {
        public float slowMotionTime;
    }
}
