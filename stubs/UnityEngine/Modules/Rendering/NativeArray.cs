// Plain stand-in of the Unity engine API (Unity.Collections): NativeArray<T> and NativeSlice<T> over a managed array, Allocator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator { Invalid = 0, None = 1, Temp = 2, TempJob = 3, Persistent = 4, AudioKernel = 5 }
    public enum NativeArrayOptions { UninitializedMemory = 0, ClearMemory = 1 }

    public struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        internal T[] buffer;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
            buffer = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator) { buffer = (T[])array.Clone(); }
        public NativeArray(NativeArray<T> array, Allocator allocator) { buffer = (T[])array.Checked().Clone(); }

        private T[] Checked()
        {
            if (buffer == null) throw new ObjectDisposedException("The NativeArray has been deallocated, it is not allowed to access it");
            return buffer;
        }

        public int Length { get { return buffer == null ? 0 : buffer.Length; } }
        public bool IsCreated { get { return buffer != null; } }

        public T this[int index]
        {
            get { return Checked()[index]; }
            set { Checked()[index] = value; }
        }

        public void Dispose() { buffer = null; }
        public void CopyFrom(T[] array) { if (array.Length != Length) throw new ArgumentException("Arrays must have the same length"); Array.Copy(array, Checked(), array.Length); }
        public void CopyFrom(NativeArray<T> array) { CopyFrom(array.Checked()); }
        public void CopyTo(T[] array) { Array.Copy(Checked(), array, Length); }
        public void CopyTo(NativeArray<T> array) { array.CopyFrom(this); }
        public T[] ToArray() { return (T[])Checked().Clone(); }
        public static void Copy(NativeArray<T> src, NativeArray<T> dst) { dst.CopyFrom(src); }
        public static void Copy(T[] src, NativeArray<T> dst) { dst.CopyFrom(src); }

        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)Checked()).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public bool Equals(NativeArray<T> other) { return ReferenceEquals(buffer, other.buffer); }
        public override bool Equals(object obj) { return obj is NativeArray<T> o && Equals(o); }
        public override int GetHashCode() { return buffer == null ? 0 : buffer.GetHashCode(); }
        public static bool operator ==(NativeArray<T> left, NativeArray<T> right) { return left.Equals(right); }
        public static bool operator !=(NativeArray<T> left, NativeArray<T> right) { return !left.Equals(right); }
    }

    public struct NativeSlice<T> : IEnumerable<T> where T : struct
    {
        private readonly T[] buffer;
        private readonly int start;
        private readonly int length;

        public NativeSlice(NativeArray<T> array) : this(array, 0, array.Length) { }
        public NativeSlice(NativeArray<T> array, int start, int length) { buffer = array.buffer; this.start = start; this.length = length; }

        public int Length { get { return length; } }

        public T this[int index]
        {
            get { if ((uint)index >= (uint)length) throw new IndexOutOfRangeException(); return buffer[start + index]; }
            set { if ((uint)index >= (uint)length) throw new IndexOutOfRangeException(); buffer[start + index] = value; }
        }

        public T[] ToArray() { var r = new T[length]; if (length > 0) Array.Copy(buffer, start, r, 0, length); return r; }
        public void CopyTo(T[] array) { Array.Copy(buffer, start, array, 0, length); }
        public IEnumerator<T> GetEnumerator() { for (int i = 0; i < length; i++) yield return buffer[start + i]; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public static implicit operator NativeSlice<T>(NativeArray<T> array) { return new NativeSlice<T>(array); }
    }
}
