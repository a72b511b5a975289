using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a collection of rows in a <see cref="Table">table</see>.
    /// </summary>
    /// <seealso cref="TableRow"/>
    public sealed class TableRowCollection : TableElementCollection<TableRow>
    {
        #region Private Fields

        /// <summary>
        /// Fixed at construction. TextContent spans from this table's start position to its end
        /// position, so it covers the text of every row.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Table parent;

        #endregion

        #region Constructors

        internal TableRowCollection(Table parent)
            => this.parent = parent;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the text content of this table row collection.
        /// </summary>
        public TextRange TextContent => new(
            new TextPosition(this.parent, false, true),
            new TextPosition(this.parent, true, true)
        );

        #endregion

        #region Protected Properties

        /// <summary>
        /// The base collection reaches the owning table only through this override.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        /// <exclude/>
        protected override Table Table => this.parent;

        #endregion

        #region Protected Methods

        /// <exclude/>
        protected override TableRow CloneItem(TableRow source, SlideObject destinationSlide, CloneContext context)
            => source.CloneRow(destinationSlide, context);

        #endregion

        #region IList<TableRow> Members

        /// <summary>
        /// Gets the number of items contained in the <see cref="TableRowCollection"/>.
        /// </summary>
        /// <value>The number of items contained in the <see cref="TableRowCollection"/>.</value>
        public new int Count => base.Count;

        /// <summary>
        /// Gets or sets the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to get or set.</param>
        /// <value>The item at the specified index.</value>
        public new TableRow this[int index]
        {
            // These members re-expose the base members publicly. Their behaviour, including bounds
            // checks, comes from the base collection.
            get => base[index];
            set => base[index] = value;
        }

        /// <summary>
        /// Inserts the specified item into this <see cref="TableRowCollection"/>.
        /// </summary>
        /// <param name="index">The insertion position.</param>
        /// <param name="item">The item to insert.</param>
        public new void Insert(int index, TableRow item)
            => base.Insert(index, item);

        /// <summary>
        /// Adds the specified item to the end of the <see cref="TableRowCollection"/>.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public new void Add(TableRow item)
            => base.Add(item);

        /// <summary>
        /// Removes the item at the specified position.
        /// </summary>
        /// <param name="index">The index of the item to remove.</param>
        public new void RemoveAt(int index)
            => base.RemoveAt(index);

        /// <summary>
        /// Returns a value that indicates whether this <see cref="TableRowCollection"/> contains a specific item.
        /// </summary>
        /// <param name="item">The item to find in this <see cref="TableRowCollection"/>.</param>
        /// <returns><see langword="true"/> if item is found in this <see cref="TableRowCollection"/>; otherwise, <see langword="false"/>.</returns>
        public new bool Contains(TableRow item)
            => base.Contains(item);

        /// <summary>
        /// Determines the index of the specified item in this <see cref="TableRowCollection"/>, if it is present.
        /// </summary>
        /// <param name="item">The item to search for.</param>
        /// <returns>The index of the item.</returns>
        public new int IndexOf(TableRow item)
            => base.IndexOf(item);

        /// <summary>
        /// Removes the specified item from the <see cref="TableRowCollection"/>.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns><see langword="true"/> if the item has been found and removed; otherwise, <see langword="false"/>.</returns>
        public new bool Remove(TableRow item)
            => base.Remove(item);

        /// <summary>
        /// Removes all the items from the table row collection.
        /// </summary>
        public new void Clear()
            => base.Clear();

        /// <summary>
        /// Returns an enumerator that can be used to iterate through the <see cref="TableRowCollection"/>.
        /// </summary>
        /// <returns>An enumerator for the <see cref="TableRowCollection"/>.</returns>
        public new IEnumerator<TableRow> GetEnumerator()
            => base.GetEnumerator();

        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts the specified item into this <see cref="TableRowCollection"/> and return it.
        /// </summary>
        /// <param name="index">The insertion position.</param>
        /// <param name="source">The item to be cloned and inserted.</param>
        /// <param name="context">An object that maintains mappings between original slide objects and their clones, except for shapes.</param>
        /// <returns>An instance of the <see cref="TableRow"/> class representing the inserted row.</returns>
        public new TableRow InsertClone(int index, TableRow source, CloneContext context)
            => base.InsertClone(index, source, context);

        /// <summary>
        /// Inserts the specified item into this <see cref="TableRowCollection"/> and return it.
        /// </summary>
        /// <param name="index">The insertion position.</param>
        /// <param name="source">The item to be cloned and inserted.</param>
        /// <returns>An instance of the <see cref="TableRow"/> class representing the inserted row.</returns>
        public new TableRow InsertClone(int index, TableRow source)
            => base.InsertClone(index, source);

        /// <summary>
        /// Add the specified item to the end of the <see cref="TableRowCollection"/> and returns it.
        /// </summary>
        /// <param name="source">The item to be cloned and inserted.</param>
        /// <param name="context">An object that maintains mappings between original slide objects and their clones, except for shapes.</param>
        /// <returns>An instance of the <see cref="TableRow"/> class representing the inserted row.</returns>
        public new TableRow AddClone(TableRow source, CloneContext context)
            => base.AddClone(source, context);

        /// <summary>
        /// Add the specified item to the end of the <see cref="TableRowCollection"/> and returns it.
        /// </summary>
        /// <param name="source">The item to be cloned and inserted.</param>
        /// <returns>An instance of the <see cref="TableRow"/> class representing the inserted row.</returns>
        public new TableRow AddClone(TableRow source)
            => base.AddClone(source);

        /// <summary>
        /// Inserts a new table row with the specified height at the specified index in this <see cref="TableRowCollection"/>.
        /// </summary>
        /// <param name="index">The index where a row should be inserted.</param>
        /// <param name="height">The height of the inserted row.</param>
        /// <returns>The new inserted row.</returns>
        public TableRow InsertNew(int index, Length height)
        {
            // The height is passed to the constructor as given. Only the Height setter checks for
            // positive values.
            var result = new TableRow(height);
            // Goes through the same Insert as direct inserts, so InsertNew and AddNew share its
            // index rules and change handling. AddNew inserts at Count to append.
            this.Insert(index, result);

            // Returns the inserted instance itself, so callers can fill its cells directly.
            return result;
        }

        /// <summary>
        /// Adds a new table row with the specified height at the end of this <see cref="TableRowCollection"/>.
        /// </summary>
        /// <param name="height">The height of the added row.</param>
        /// <returns>The new added row.</returns>
        public TableRow AddNew(Length height)
            => this.InsertNew(this.Count, height);

        #endregion

        #region Protected Methods

        /// <exclude/>
        protected override void OnChange()
        {
            // Layouts and cached row indexes depend on the set of rows, so any change invalidates
            // them. This is what lets TableRow.GetIndex recompute positions lazily. A collection
            // with no table skips this.
            if (this.Table != null)
                this.Table.InvalidateLayoutsAndCache(true);
        }

        #endregion
    }
}
