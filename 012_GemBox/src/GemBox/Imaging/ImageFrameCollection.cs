using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Imaging
{
    /// <summary>
    /// Represents a collection of <see cref="ImageFrame"/> objects.
    /// </summary>
    public sealed class ImageFrameCollection : IList<ImageFrame>
    {
        /// <summary>
        /// Holds the frames in order; every public member forwards to it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IList<ImageFrame> list;

        internal ImageFrameCollection() =>
            list = new List<ImageFrame>();

        /// <summary>
        /// Null entries are skipped. Whether frames are cloned depends on cloneImageFrames as
        /// tested below, and cloned frames are independent of the ones passed in.
        /// </summary>
        internal ImageFrameCollection(IEnumerable<ImageFrame> items, bool cloneImageFrames = false)
        {
            var imageFrames = items.Where(imageFrame => imageFrame != null);
            if (cloneImageFrames)
                imageFrames = imageFrames.Select(imageFrame => imageFrame.CloneFrame());

            // Materialised at once, so later changes to the source sequence do not reach the
            // collection.
            list = imageFrames.ToList();
        }

        /// <summary>
        /// Gets the number of image frames contained in the <see cref="ImageFrameCollection"/>.
        /// </summary>
        public int Count => list.Count;

        /// <summary>
        /// Gets a value indicating whether the <see cref="ImageFrameCollection"/> is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Gets and sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        public ImageFrame this[int index]
        {
            get => list[index];
            // Forwards directly to the list, so a null frame can be stored through the indexer
            // even though the constructor skips nulls.
            set => list[index] = value;
        }

        /// <summary>
        /// Determines the index of a specific item in the <see cref="ImageFrameCollection"/>.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="ImageFrameCollection"/>.</param>
        /// <returns>The index of <paramref name="item"/> if found in the list; otherwise, <b>-1</b>.</returns>
        public int IndexOf(ImageFrame item) =>
            list.IndexOf(item);

        /// <summary>
        /// Inserts an item to the <see cref="ImageFrameCollection"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
        /// <param name="item">The object to insert into the <see cref="ImageFrameCollection"/>.</param>
        public void Insert(int index, ImageFrame item) =>
            list.Insert(index, item);

        /// <summary>
        /// Removes the <see cref="ImageFrameCollection"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index) =>
            list.RemoveAt(index);

        /// <summary>
        /// Adds an item to the <see cref="ImageFrameCollection"/>.
        /// </summary>
        /// <param name="item">The object to add to the <see cref="ImageFrameCollection"/>.</param>
        public void Add(ImageFrame item) =>
            list.Add(item);

        /// <summary>
        /// Removes all items from the <see cref="ImageFrameCollection"/>.
        /// </summary>
        public void Clear() =>
            list.Clear();

        /// <summary>
        /// Determines whether the <see cref="ImageFrameCollection"/> contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the <see cref="ImageFrameCollection"/>.</param>
        /// <returns><c>true</c> if <paramref name="item"/> is found in the <see cref="ImageFrameCollection"/>; otherwise, <c>false</c>.</returns>
        public bool Contains(ImageFrame item) =>
            list.Contains(item);

        /// <summary>
        /// Copies the elements of the <see cref="ImageFrameCollection"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ImageFrameCollection"/>. The <see cref="Array"/> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        public void CopyTo(ImageFrame[] array, int arrayIndex) =>
            list.CopyTo(array, arrayIndex);

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="ImageFrameCollection"/>.
        /// </summary>
        /// <param name="item">The object to remove from the <see cref="ImageFrameCollection"/>.</param>
        /// <returns><c>true</c> if <paramref name="item"/> was successfully removed from the <see cref="ImageFrameCollection"/> otherwise, <c>false</c>.</returns>
        public bool Remove(ImageFrame item) =>
            list.Remove(item);

        /// <summary>
        /// Returns an <see cref="IEnumerator{ImageFrame}"/> that can iterate through the <see cref="ImageFrameCollection"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator{ImageFrame}"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<ImageFrame> GetEnumerator() => list.GetEnumerator();

        /// <summary>
        /// Returns an <see cref="IEnumerator"/> that can iterate through the <see cref="ImageFrameCollection"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)list).GetEnumerator();
    }
}
