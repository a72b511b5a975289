using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Drawing.Text.Unicode.Utils
{
    /// <summary>
    /// Buffer class useful as a replacement for <see cref="List{T}"/> for cases, when you have to work
    /// with arrays and none of the LINQ methods(otherwise it will lose all the performance boost gained by allocating an array only ocasionaly)
    /// </summary>
    [DebuggerDisplay("Length = {Length}")]
    // THIS ONLY WORKS BECAUSE Slice IS A STRUCT
    // DO NOT CONVERT Slice into a class, since it only works on demand(aka you won't need to copy items again if you pass them around)
    public sealed class Buffer<T> : IEnumerable<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        T[] backBuffer;
        public int Length {  
            get => length;  
            set
            {
                // Growing within the existing capacity clears the newly exposed range, because
                // shrinking earlier left old values in the array.
                if (!EnsureCapacity(value) && value > length)
                    Array.Clear(backBuffer, length, value - length);
                length = value;
            }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int length;

        public Buffer()
        {
            backBuffer = new T[32];
        }

        /// <summary>
        /// Get raw buffer and assume that you will work with it directly, so an index can be more than current length of the buffer UNSAFE
        /// </summary>
        public T[] Underlying => backBuffer;

        /// <summary>
        /// Returns true only when a new array was allocated. The new array starts zeroed, which is
        /// why the Length setter can skip clearing after growth.
        /// </summary>
        bool EnsureCapacity(int minSize)
        {
            // buffer is already more then minSize
            if (minSize <= backBuffer.Length)
                // return false, because no allocation is necessary
                return false;

            int newSize;
            // avoid excessive allocation first
            if (backBuffer.Length < 1024 * 1024)
            {
                // duplicate size while size is smaller then 1MB
                newSize = backBuffer.Length * 2;
            }
            else
            {
                // otherwise add another 1MB aka only reallocate when necessary
                newSize = backBuffer.Length + 1024 * 1024;
            }

            // if new size is still not big enought, just use the size you need
            // the list is going to end in a poh anyway, so avoid excessive memory allocation
            if (newSize < minSize)
                newSize = minSize;

            // Allocate new buffer and copy everything
            var newBuffer = new T[newSize];
            // Only the first length elements are copied. Anything past length is not carried over.
            Array.Copy(backBuffer, 0, newBuffer, 0, length);
            // Slices handed out earlier keep pointing at the old array, so later writes through
            // them no longer reach this buffer.
            backBuffer = newBuffer;

            return true;
        }

        /// <summary>
        /// Clear a list by simply setting the size to 0, but keeps the internal size.
        /// </summary>
        public void Clear() => length = 0;

        /// <summary>
        /// Reserve a slice aka add a set size after an insertion position to the internal buffer
        /// </summary>     
        public Slice<T> Insert(int position, int length, bool clear = true)
        {
            // Capacity must exist before the shift, since the shift writes up to this.length +
            // length.
            EnsureCapacity(this.length + length); // reallocate if necessery
            if (position < this.length)
                Array.Copy(backBuffer, position, backBuffer, position + length, this.length - position); // copy back elements if necessary

            // Length is raised before SubSlice because SubSlice checks against the new length.
            this.length += length;

            if(clear)
                Array.Clear(backBuffer, position, length);
            return SubSlice(position, length);
        }

        /// <summary>
        /// Insert a slice into the current position, overriding anything that was there previously
        /// </summary>
        public Slice<T> Insert(int position, Slice<T> data)
        {
            // No clearing is needed here, because the reserved range is overwritten by the copy
            // straight away.
            var ret = Insert(position, data.Length, false);
            // Copy data from the slice
            Array.Copy(data.Underlying, data.Start, backBuffer, position, data.Length);

            return ret;
        }

        public Slice<T> Add(int length, bool clear = true) => Insert(this.length, length, clear);

        public Slice<T> Add(Slice<T> slice)
        {
            // Example: with length 5 and a slice of 3, the data lands at 5..7 and the returned
            // view covers that range.
            var prevLen = length;
            EnsureCapacity(length + slice.Length);
            length += slice.Length;
            // no reqIndexCheck, because the buffer is not actually as long as the backBuffer, so it doesnt work
            Array.Copy(slice.Underlying, slice.Start, backBuffer, prevLen, slice.Length);

            return SubSlice(prevLen, slice.Length);
        }

        public void Delete(int from, int length)
        {
            // A start at or past the end does nothing and does not throw.
            if (from >= this.length) 
                return;

            // The count is clamped to the end of the buffer. Example: with length 10, Delete(8, 5)
            // removes 2 elements and leaves length 8.
            if (from + length >= this.length)
                length = this.length - from;

            if (from + length < this.length) // copy elements, if there is anything after the deleted element
                Array.Copy(backBuffer, from + length, backBuffer, from, this.length - (from + length));

            this.length -= length;
        }

        public ref T this[int index]
        {
            get
            {
                if (index < 0 || index >= length)
                    throw new ArgumentOutOfRangeException("Index cannot be negative or larger then the bufer length");
                return ref backBuffer[index];
            }
        }

        public Slice<T> SubSlice(int start, int length)
        {
            if (start < 0 || start + length > this.length)
                throw new ArgumentOutOfRangeException($"Invalid range start: {start} length: {length} bufferLength: {this.length}");
            return new Slice<T>(backBuffer, start, length);
        }

        /// <summary>
        /// Create a slice out of the entire Buffer / list
        /// </summary>
        public Slice<T> AsSlice() => SubSlice(0, length);

        /// <summary>
        /// Split all the T values, and return all the slices
        /// SAME NOTE AS ON Split(Slice)
        /// </summary>
        public IEnumerable<Slice<T>> Split(T delim)
        {
            // store lastStart and length variables for slicing
            var lastStart = 0;

            // The loop rereads Length on every step, so changes made to the buffer while the
            // result is being enumerated affect the output. "a;;b" gives "a", "", "b", and an
            // empty buffer gives one empty slice.
            for (var i = 0; i < Length; i++)
            {
                if (backBuffer[i].Equals(delim))
                {
                    yield return SubSlice(lastStart, i - lastStart);
                    lastStart = i + 1;
                }
            }

            yield return SubSlice(lastStart, Length - lastStart);
        }

        /// <summary>
        /// Replace all occurences of oldValue with newValue
        /// </summary>
        /// <returns>number of replacements</returns>
        public int Replace(T oldValue, T newValue)
        {
            // Returns the number of elements that matched oldValue and were overwritten.
            var ret = 0;
            for (var i = 0; i < Length; i++)
            {
                if (backBuffer[i].Equals(oldValue))
                {
                    backBuffer[i] = newValue;
                    ret++;
                }
            }
            return ret;
        }

        // MAKE IEnumerable work correctly
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => new CustomEnumerator<T>(backBuffer, 0, length);
        /// <summary>
        /// The enumerator captures the array and length at call time, so later Add calls that grow
        /// the array are not seen by it.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => new CustomEnumerator<T>(backBuffer, 0, length);
    }
}
