internal abstract partial class ImageInfoList : System.IDisposable, System.Collections.Generic.IEnumerable<ImageInfo>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Set only by Dispose, after DisposeCore returns. Every guarded member checks it through
        /// EnsureNotDisposed.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool disposed;

        /// <summary>
        /// The abstract public members (Count, IndexOf, RemoveAt, Contains, Swap) get no disposal
        /// check from this class, so any such check is up to the subclass.
        /// </summary>
        public abstract int Count();

        protected abstract ImageInfo GetFirst();

        /// <summary>
        /// Public members that have a protected core follow one pattern: check disposal, then
        /// delegate. Subclasses implement only the core and do not repeat the check.
        /// </summary>
        public ImageInfo First()
        {
            EnsureNotDisposed();
            return GetFirst();
        }

        [System.Runtime.CompilerServices.IndexerName("Item")]
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public ImageInfo this[int index]
        {
            get
            {
                EnsureNotDisposed();
                return GetItem(index);
            }
        }

        protected abstract ImageInfo GetItem(int index);

        public ImageInfo Replace(int index, ImageInfo item)
        {
            EnsureNotDisposed();
            return ReplaceCore(index, item);
        }

        protected abstract ImageInfo ReplaceCore(int index, ImageInfo item);

        public ImageInfo Remove(ImageInfo item)
        {
            EnsureNotDisposed();
            return RemoveItem(item);
        }

        protected abstract ImageInfo RemoveItem(ImageInfo item);

        public abstract int IndexOf(ImageInfo item);

        public abstract void RemoveAt(int index);

        public abstract bool Contains(ImageInfo item);

        public abstract void Swap(int first, int second);

        protected abstract void DisposeCore(bool disposing);

        /// <summary>
        /// Slot and SlotOrNull differ only in which core they call; how each handles an index out
        /// of range is decided by the subclass.
        /// </summary>
        public ImageCore Slot(int index)
        {
            EnsureNotDisposed();
            return GetSlot(index);
        }

        protected abstract ImageCore GetSlot(int index);

        public ImageCore SlotOrNull(int index)
        {
            EnsureNotDisposed();
            return GetSlotOrNull(index);
        }

        protected abstract ImageCore GetSlotOrNull(int index);

        protected abstract System.Collections.Generic.IEnumerator<ImageInfo> GetEnumeratorCore();

        public ImageInfo Last()
        {
            EnsureNotDisposed();
            return GetLast();
        }

        protected abstract ImageInfo GetLast();

        public ImageInfo Last(Brush2 brush)
        {
            EnsureNotDisposed();
            return GetLast(brush);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Repeated calls do nothing. The flag is set only after DisposeCore and
            // SuppressFinalize succeed, so if DisposeCore throws, the object stays undisposed and
            // a later Dispose runs DisposeCore again.
            if (disposed)
                return;

            DisposeCore(true);
            System.GC.SuppressFinalize(this);
            disposed = true;
        }

        /// <inheritdoc/>
        public System.Collections.Generic.IEnumerator<ImageInfo> GetEnumerator()
        {
            // Disposal is checked when the enumerator is requested, not on each MoveNext. This
            // class does nothing to stop an enumerator obtained before Dispose.
            EnsureNotDisposed();
            return GetEnumeratorCore();
        }

        /// <inheritdoc/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        protected void EnsureNotDisposed()
        {
            if (disposed)
                ThrowDisposed(GetType());
        }

        /// <summary>
        /// NoInlining keeps the throw in its own method, so EnsureNotDisposed stays small on the
        /// path that does not throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ThrowDisposed(System.Type type) => throw new System.ObjectDisposedException(type.Name);
    }
