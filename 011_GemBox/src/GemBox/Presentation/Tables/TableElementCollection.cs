using GemBox.DrawingML;
using GemBox.Internal;
using GemBox.Presentation;
using GemBox.Presentation.Internal;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a base class for collection of all <see cref="TableElement"/>s in a <see cref="TableRow"/> or <see cref="Table"/> object.
    /// </summary>
    public abstract class TableElementCollection<T> : Collection<T>, ITableContainer where T : TableElement
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected abstract Table Table { get; }

        protected abstract T CloneItem(T source, SlideObject destinationSlide, CloneContext context);

        internal TableElementCollection()
        {
        }

        /// <summary>
        /// Inserts clone of a given <paramref name="source"/> <see cref="TableElement"/> at the specified <paramref name="index"/>.
        /// </summary>
        /// <param name="source">Source <see cref="TableElement"/>.</param>
        /// <inheritdoc cref="TableRow.DocumentElements" path="/remarks"/>
        public T InsertClone(int index, T source, CloneContext context)
        {
            Guard2.NotNull(source, "source");
            Guard2.NotNull(context, "context");
            // The source must live in the context's source presentation. A source outside any
            // table compares as null.
            if (source.Table?.Frame.Slide.Presentation != context.SourcePresentation)
                throw new ArgumentException("Collection clone context source does not match the table cell source.", "source");
            // The destination must be this collection's presentation. A collection without a table
            // compares as null.
            if (context.DestinationPresentation != this.Table?.Frame.Slide.Presentation)
                throw new ArgumentException("Collection clone context source does not match the table container document.", "destinationPresentation");

            // The clone is made before insertion and is unowned, so it passes the ownership check.
            var clonedElement = CloneItem(source, this.Table?.Frame.Slide, context);

            InsertCore(index, clonedElement);

            return clonedElement;
        }

        /// <inheritdoc cref="InsertClone(int, T, CloneContext)"/>
        public T InsertClone(int index, T source)
        {
            Guard2.NotNull(source, "source");
            // The context is built from the source's and this collection's presentations, so both
            // checks above match by construction.
            return InsertClone(index, source, CloneContext.Create(source.Table?.Frame.Slide.Presentation, this.Table?.Frame.Slide.Presentation));
        }

        /// <summary>
        /// Adds clone of a given <paramref name="source"/> <see cref="TableElement"/> to the end of the collection.
        /// </summary>
        /// <inheritdoc cref="InsertClone(int, T, CloneContext)"/>
        public T AddClone(T source, CloneContext context)
        {
            return InsertClone(Count, source, context);
        }

        /// <inheritdoc cref="AddClone(T, CloneContext)"/>
        public T AddClone(T source)
        {
            return InsertClone(Count, source);
        }

        private protected override void ValidateItemNotOwned(int index, T item, bool isAdd)
        {
            Guard2.NotNull(item, "item");
            // An element can belong to only one collection. To move it, remove it first or insert
            // a clone.
            if (item.GetOwner() != null)
                throw new ArgumentException("Element already exists in some other collection.", "item");
        }

        private protected sealed override void InsertItem(int index, T item)
        {
            // Ownership is set before notifying, so handlers see the element as a member.
            item.SetOwner(this);

            OnChange();
        }

        private protected sealed override void RemoveItem(int index)
        {
            // The owner is cleared before notifying, so the removed element can then be inserted
            // elsewhere.
            this[index].SetOwner(null);

            OnChange();
        }

        private protected sealed override bool Contains3(T item)
        {
            // Membership is decided by ownership rather than by equality. Null and elements of
            // other collections give false without a scan.
            return item?.GetOwner() == this;
        }

        private protected sealed override int IndexOf2(T item)
        {
            // Skips the positional search for elements that are not owned here.
            if (!Contains3(item))
                return -1;

            return base.IndexOf2(item);
        }

        protected virtual void OnChange() { }

        Table ITableContainer.Table
        {
            get { return Table; }
        }
    }
}
