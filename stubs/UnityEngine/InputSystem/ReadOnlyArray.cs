// Plain stand-in of the Unity Input System API (Utilities): ReadOnlyArray, a read-only view over an array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    /// <summary>
    /// Wraps the given array without copying it, and a null array reads as empty.
    /// </summary>
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] m_Array;
        readonly int m_StartIndex;
        readonly int m_Length;

        public ReadOnlyArray(TValue[] array)
        {
            m_Array = array;
            m_StartIndex = 0;
            m_Length = array?.Length ?? 0;
        }

        public int Count => m_Length;

        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= m_Length) throw new ArgumentOutOfRangeException(nameof(index));
                return m_Array[m_StartIndex + index];
            }
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            for (int i = 0; i < m_Length; i++) yield return m_Array[m_StartIndex + i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
