using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Drawing.Text.Unicode.Utils
{
    [DebuggerDisplay("Length = {Length}")]
    public struct Slice<T> : IEnumerable<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        T[] array;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int start;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int length;

        public Slice(T[] array) : this(array, 0, array.Length) { }

        /// <summary>
        /// The range is checked against the whole array, so one array can back many slices.
        /// </summary>
        public Slice(T[] array, int start, int length)
        {
            if (start < 0 || start + length > array.Length)
                throw new ArgumentOutOfRangeException($"Invalid range start: {start} length: {length} bufferLength: {array.Length}");
            this.array = array;
            this.start = start;
            this.length = length;
        }

        public int Length => length;
        public void Clear() => Array.Clear(array, start, length);
        
        public void Fill(T value)
        {
            for (var i = 0; i < length; i++)
                array[i + start] = value;
        }

        public void Set(Slice<T> Source)
        {
            if (Source.Length != Length)
                throw new ArgumentException("Source has a differnet length then the target!"); 
            // The source and target may share an array, and Array.Copy handles overlapping ranges.
            Array.Copy(Source.array, Source.start, array, start, Source.Length);
        }

        public ref T this[int index]
        {
            get 
            {
                // second part of the condition length, because the values and the underlying buffer can be different length
                if (index < 0 || index >= length)
                    throw new ArgumentOutOfRangeException("Index is outside the slice bounds, or bellow 0");
                return ref array[start + index]; 
            }
        }

        /// <summary>
        /// start is relative to this slice. Bounds are checked against the whole underlying array,
        /// not against this slice's length.
        /// </summary>
        public Slice<T> SubSlice(int start, int length) => new Slice<T>(array, this.start + start, length);

        public Slice<T> SubSlice(int start) => SubSlice(start, Length - start);

        public T[] ToArray()
        {
            var ret = new T[length];
            Array.Copy(array, start, ret, 0, length);
            return ret;
        }

        /// <summary>
        /// The result owns a fresh array, so writes to it do not reach the original.
        /// </summary>
        public Slice<T> Copy() => new Slice<T>(ToArray());

        // Exposing underlying data structures => Not exactly the safest option
        // Use this only as a developer!
        /// <summary>
        /// Get full underlying array UNSAFE
        /// </summary>
        public T[] Underlying => array;

        /// <summary>
        /// Start index of the SLice UNSAFE
        /// </summary>
        public int Start => start;
        // LINQ implementaion
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => new CustomEnumerator<T>(array, start, length);
        IEnumerator IEnumerable.GetEnumerator() => new CustomEnumerator<T>(array, start, length);

        /// <summary>
        /// Split all the T values, and return all the slices
        /// NOTE: To preserve default behaviour, the last character cannot be a delimiter 
        /// example "alskdj;"
        /// would give you outputs "alskd"
        ///               and   ""
        /// </summary>
        public IEnumerable<Slice<T>> Split(T delimiter)
        {
            // store lastStart and length variables for slicing
            var lastStart = 0;
            // "a;b" gives "a" and "b", a trailing delimiter adds a final empty slice, and an empty
            // slice yields one empty slice.
            var temp = this;

            for (var i = 0; i < Length; i++)
            {
                if (temp[i].Equals(delimiter))
                {
                    yield return temp.SubSlice(lastStart, i - lastStart);
                    lastStart = i + 1;
                }
            }

            yield return temp.SubSlice(lastStart, Length- lastStart);
        }

        /// <summary>
        /// Find first occurence of a value
        /// -1 if not found
        /// </summary>    
        public int IndexOf(T value)
        {
            for (int i = 0; i < Length; i++)
            {
                if (this[i].Equals(value))
                    return i;
            }
            return -1;
        }

        public int IndexOfAny(params T[] values)
        {
            for (int i = 0; i < Length; i++)
            {
                // Matching uses LINQ Contains with the default equality comparer for T.
                if (values.Contains(this[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Replaces a value with another inride a slice
        /// </summary>
        public void Replace(T replace, T with)
        {
            for (int i = 0; i < Length; i++)
            {
                if (this[i].Equals(replace))
                    this[i] = with;
            }
        }

        /// <summary>
        /// The default value has a null array and Length 0. ToArray, Clear and Set pass that null
        /// array to Array methods, which throw ArgumentNullException.
        /// </summary>
        public static Slice<T> Empty => new Slice <T>();
    }
}
