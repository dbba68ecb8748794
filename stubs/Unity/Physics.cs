// Stand-in for UnityEngine.LayerMask (Unity engine), written from its callers: the built-in layer names only.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < builtin.Length; i++) if (builtin[i] == layerName && layerName.Length > 0) return i;
            return -1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < builtin.Length ? builtin[layer] : ""; }
    }
}
