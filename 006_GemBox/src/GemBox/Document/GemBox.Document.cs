namespace GemBox.Document {
    using System;
    using System.Diagnostics;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a collection of <see cref="Element"/> instances.
    /// </summary>
    public abstract class ElementCollection : IList, IElementCollectionProvider {
        internal ElementCollection(Element element) {
            // Every collection needs an owner, and the other members use it without null checks.
            this.element = element ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865333390));
        }

        ///<summary>
        /// Gets the content range of all elements in the collection.
        ///</summary>
        public ContentRange Content {
            get {
                // A new range is built from the owner on each read, so it follows the current
                // contents.
                return new ContentRange(new ContentPosition(GetOwnerElement(), false, true), new ContentPosition(GetOwnerElement(), true, true));
            }
        }

        /// <summary>
        /// Gets element types supported in the collection.
        /// </summary>
        public IEnumerable<ElementType> SupportedElementTypes => element.EnumerateElementTypes(this);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Element element;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object tag;

        internal object GetUserData() {
            return tag;
        }

        internal void SetUserData(object value) {
            tag = value;
        }

        internal Element GetOwnerElement() {
            return element;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected static bool IsReadOnly => false;

        /// <summary>
        /// Gets the current number of elements in the collection.
        /// </summary>
        public int Count {
            get {
                return this.CountCore;
            }
        }

        protected abstract int CountCore {
            get;
        }

        protected abstract void InsertCore(int index, Element item);

        internal void InsertAt(int index, Element item) {
            this.InsertCore(index, item);
        }

        internal void Append(Element item) {
            this.InsertAt(Count, item);
        }

        internal bool OwnsElement(Element item) {
            // Membership is checked by parent reference, not by equality, so an element owned by
            // another collection is not contained here. Null gives false.
            return item != null && ReferenceEquals(item.ParentCollection, this);
        }

        /// <summary>
        /// Determines the index of a specified element in the collection.
        /// </summary>
        public int IndexOf(Element item) {
            return IndexOfCore(item);
        }

        protected abstract int IndexOfCore(Element item);

        private protected abstract bool IsElementSupported(Element element);

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        public void RemoveAt(int index) {
            this.RemoveAtCore(index);
        }

        protected abstract void RemoveAtCore(int index);

        internal bool RemoveElement(Element item) {
            int index = this.IndexOf(item);

            // A missing element returns false instead of throwing.
            if (index >= 0) {
                this.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear() {
            this.ClearCore();
        }

        protected abstract void ClearCore();

        /// <summary>
        /// Gets the element at the specified index of the collection.
        /// </summary>
        public Element this[int index] {
            get {
                return this.GetCore(index);
            }
            internal set {
                this.SetCore(index, value);
            }
        }

        protected abstract Element GetCore(int index);

        protected abstract void SetCore(int index, Element value);

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() {
            return this.GetEnumeratorCore();
        }

        protected abstract IEnumerator<Element> GetEnumeratorCore();

        private protected virtual void OnValidate() {}

        /// <summary>
        /// Copies the elements of the collection to an array, starting at the specified array index.
        /// </summary>
        public void CopyTo(Element[] array, int arrayIndex) {
            CopyToCore(array, arrayIndex);
        }

        private protected abstract void CopyToCore(Array array, int index);

        /// <summary>
        /// This is always false, since IList.Insert and Add still change the collection even though
        /// the public adds are internal.
        /// </summary>
        bool IList.IsReadOnly => IsReadOnly;

        bool IList.IsFixedSize => false;

        bool ICollection.IsSynchronized => false;

        object ICollection.SyncRoot {
            get {
                // Callers that lock on SyncRoot get NotSupportedException.
                throw new NotSupportedException();
            }
        }

        void IList.Insert(int index, object value) {
            InsertAt(index, (Element)value);
        }

        int IList.Add(object value) {
            Append((Element)value);
            // Append inserts at Count, so the new element lands at the old Count, which equals
            // Count - 1 afterwards; with 3 items it gets index 3.
            return Count - 1;
        }

        bool IList.Contains(object value) {
            // as turns a value that is not an Element into null, so it is reported as absent
            // instead of throwing.
            return OwnsElement(value as Element);
        }

        int IList.IndexOf(object value) {
            return IndexOf(value as Element);
        }

        void IList.Remove(object value) {
            RemoveElement((Element)value);
        }

        object IList.this[int index]{
            get {
                return this[index];
            }
            set {
                // Through IList the internal setter can be reached by any caller, and a value that
                // is not an Element throws InvalidCastException.
                this[index] = (Element)value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index) {
            // Both CopyTo overloads share one Array-based core.
            CopyToCore(array, index);
        }

        DocumentModel IElementCollectionProvider.GetDocument() {
            return GetOwnerElement().Document;
        }

        ElementCollection IElementCollectionProvider.GetElements() {
            return this;
        }
    }
}
