// Plain stand-in of the Unity engine API (Unity.Collections): NativeArray<T> over a managed array, Allocator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator { None = 1, Temp = 2, TempJob = 3 }
    public enum NativeArrayOptions { ClearMemory = 1 }

    public struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        internal T[] buffer;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
            buffer = new T[length];
        }

        private T[] Checked()
        {
            if (buffer == null) throw new ObjectDisposedException("The NativeArray has been deallocated, it is not allowed to access it");
            return buffer;
        }

        public T this[int index]
        {
            get { return Checked()[index]; }
            set { Checked()[index] = value; }
        }

        /// <summary>
        /// Only this copy of the struct loses its buffer, so copies made earlier still read it,
        /// whereas in Unity every copy becomes invalid once the array is disposed.
        /// </summary>
        public void Dispose() { buffer = null; }
        public T[] ToArray() { return (T[])Checked().Clone(); }

        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)Checked()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public bool Equals(NativeArray<T> other) { return ReferenceEquals(buffer, other.buffer); }
        public override bool Equals(object obj) { return obj is NativeArray<T> o && Equals(o); }
        public override int GetHashCode() { return buffer == null ? 0 : buffer.GetHashCode(); }
    }
}
