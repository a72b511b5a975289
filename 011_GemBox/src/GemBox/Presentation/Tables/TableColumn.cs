/*
 * A table column whose only state is a width that must stay above zero when set.
 */
using GemBox.Presentation;
using System.Diagnostics;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents a column in <see cref="TableColumnCollection"/> object in a table.
    /// </summary>
    public sealed class TableColumn : TableElement
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Length _width;

        internal TableColumn(Length width)
        {
            _width = width;
        }

        public Length Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Zero or a negative width is rejected. For example, 0 throws
                // ArgumentOutOfRangeException.
                if (value <= (Length)0d)
                    throw new System.ArgumentOutOfRangeException(nameof(Width), RangeFormatter.Format(0));
                _width = value;
            }
        }
    }
}
