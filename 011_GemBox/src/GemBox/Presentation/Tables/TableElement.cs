using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a <see cref="TableColumn"/>s or <see cref="TableRow"/>s of a <see cref="Table"/> object.
    /// </summary>
    public abstract class TableElement
    {
        /// <summary>
        /// The collection holding this element, or null while the element is in none.
        /// TableElementCollection sets it on insert and clears it on removal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ITableContainer parent;

        protected TableElement()
        {
        }

        internal ITableContainer GetOwner()
        {
            return this.parent;
        }

        internal void SetOwner(ITableContainer parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Gets the <see cref="Table"/> object that contains current <see cref="TableElement"/>.
        /// </summary>
        public Table Table
        {
            // Null when the element is unowned or when its collection has no table.
            get { return GetOwner()?.Table; }
        }
    }
}
