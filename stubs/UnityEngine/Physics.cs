// Stand-in for Unity's physics (engine not rebuilt): colliders hold their enabled flag, built-in layers have names,
// Physics.Raycast hits nothing (no physics scene is simulated).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider { get; }
    }

    public struct LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        // Only Unity's built-in layers are known here; other names give -1, as Unity does for an unknown layer.
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtin, layerName); }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
    }
}
