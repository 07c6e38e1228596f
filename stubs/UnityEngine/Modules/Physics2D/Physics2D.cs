// Plain stand-in of the Unity engine API (Physics 2D module): Physics2D queries find nothing; LayerMask with a stand-in layer table; query structs and enums.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public struct LayerMask
    {
        // Stand-in layer table: Unity's built-in layers (0, 1, 2, 4, 5) plus the names the project uses.
        private static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default"; layerNames[1] = "TransparentFX"; layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water"; layerNames[5] = "UI";
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (layerNames[i] != null && layerNames[i] == layerName) return i;
            return -1;
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
    }

    public static class Physics2D
    {
        // Queries: the stand-in has no physics world, so they find nothing.
        public static int OverlapPoint(Vector2 point, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
    }
}
