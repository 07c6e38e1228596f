// Plain stand-in of the Unity engine API (rendering, 2D sprites): VertexAttribute and UnityEngine.U2D sprite vertex-data access, which keeps a copy of each attribute per sprite.
using System;
using Unity.Collections;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum VertexAttribute { Position = 0, Normal = 1, Tangent = 2, Color = 3, TexCoord0 = 4, TexCoord1 = 5, TexCoord2 = 6, TexCoord3 = 7, TexCoord4 = 8, TexCoord5 = 9, TexCoord6 = 10, TexCoord7 = 11, BlendWeight = 12, BlendIndices = 13 }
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
            sprite.vertexCount = src.Length;
        }

        // A view of the values last set for the channel (positions and uvs come from the sprite's quad when none were set).
        public static NativeSlice<T> GetVertexAttribute<T>(this Sprite sprite, VertexAttribute channel) where T : struct
        {
            Array stored;
            if (!sprite.attributes.TryGetValue(channel, out stored))
            {
                if (channel == VertexAttribute.Position) stored = Array.ConvertAll(sprite.vertices, v => (Vector3)v);
                else if (channel == VertexAttribute.TexCoord0) stored = sprite.uv;
                else stored = new T[sprite.GetVertexCount()];
            }
            if (stored is T[] typed) return new NativeSlice<T>(new NativeArray<T> { buffer = typed });
            throw new InvalidOperationException("Vertex attribute " + channel + " holds " + stored.GetType().GetElementType().Name + ", not " + typeof(T).Name);
        }

        public static int GetVertexCount(this Sprite sprite) { return sprite.vertexCount; }
        public static void SetVertexCount(this Sprite sprite, int count) { sprite.vertexCount = count; }
        public static NativeArray<ushort> GetIndices(this Sprite sprite) { return new NativeArray<ushort>(sprite.triangles, Allocator.Temp); }
    }
}
