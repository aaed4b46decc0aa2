// Stand-in for the Unity engine's LayerMask (not the real engine): a 32-bit layer mask and the project's layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = BuiltInNames();

        static string[] BuiltInNames()
        {
            string[] n = new string[32];
            for (int i = 0; i < 32; i++) n[i] = "";
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }

        int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        // "" for an unnamed layer.
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] : "";

        // Host API: the project settings' layer names (layers 0, 1, 2, 4 and 5 have the engine's names).
        public static void SetLayerName(int layer, string layerName) => names[layer] = layerName ?? "";
    }
}
