// Stand-in for Unity's UnityEngine.LayerMask (engine stand-in; the game's layer table from its project settings).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        static readonly string[] layerNames = {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "player", "interactable", "enemy", "weapon", "collector weapon", "portrait", "target projectile", "environment",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        /// <summary>
        /// Unity's LayerMask also has a value property, GetMask and LayerToName; here the mask is
        /// reached only through these int conversions.
        /// </summary>
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            return Array.IndexOf(layerNames, layerName);
        }
    }
}
