// Plain stand-in of the Unity engine API (rendering, 2D sprites): VertexAttribute and UnityEngine.U2D sprite vertex-data access, which keeps a copy of each attribute per sprite.
using System;
using Unity.Collections;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum VertexAttribute { Position = 0, Normal = 1, Tangent = 2, TexCoord0 = 4, TexCoord2 = 6, TexCoord3 = 7 }
}

namespace UnityEngine.U2D
{
    public static class SpriteDataAccessExtensions
    {
        public static bool HasVertexAttribute(this Sprite sprite, VertexAttribute channel)
        {
            return channel == VertexAttribute.Position || channel == VertexAttribute.TexCoord0 || sprite.attributes.ContainsKey(channel);
        }

        public static void SetVertexAttribute<T>(this Sprite sprite, VertexAttribute channel, NativeArray<T> src) where T : struct
        {
            sprite.attributes[channel] = src.ToArray();
        }
    }
}
