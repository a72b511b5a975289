/*
 * Keeps the border styling of one table part in three parallel arrays of eight slots, indexed by
 * the int value of TableCellBorderType. One array holds cached LineFormat objects, one the raw
 * line data, and one the border fill references. The indexer creates each LineFormat on first use,
 * bound to this object and its border type. Clone copies the data arrays but not the cached
 * LineFormat objects, which the clone builds again on demand.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
    /// <summary>
    /// Represents the border styling for all cell parts of a <see cref="TableStyle"/> object.
    /// </summary>
    [DebuggerTypeProxy(typeof(CollectionDebugView))]
    public sealed partial class TablePartBorderStyle : IEnumerable<LineFormat>
    {
        /// <summary>
        /// Cached LineFormat objects, filled lazily by the indexer. They do not count toward
        /// HasAnyBorder.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LineFormat[] lineFormats = new LineFormat[8];

        /// <summary>
        /// Fill references per border slot, exposed to other code through GetBorderFills.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IndexedColorRef[] borderFills = new IndexedColorRef[8];

        /// <summary>
        /// Raw line data per border slot, read and written through GetBorderData and SetBorderData.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly GemBox.DrawingML.LineFormatData[] lineFormatData
            = new GemBox.DrawingML.LineFormatData[8];

        internal TablePartBorderStyle() { }

        internal IndexedColorRef[] GetBorderFills()
        {
            return borderFills;
        }

        /// <summary>
        /// Gets the <see cref="LineFormat"/> for specified table cell border type.
        /// </summary>
        public LineFormat this[TableCellBorderType borderType]
        {
            get
            {
                // The enum value is used directly as the slot index. A value outside 0 to 7 makes
                // the array access throw IndexOutOfRangeException.
                int index = (int)borderType;
                var lf = lineFormats[index];
                if (lf == null)
                    lf = lineFormats[index] = new LineFormat(new BorderLineBinding(this, borderType));
                return lf;
            }
        }

        internal bool HasAnyBorder()
        {
            // True as soon as any slot has line data or a fill. Only reading the indexer creates
            // LineFormat objects, which are not checked, so it leaves the result false.
            foreach (var item in this.lineFormatData)
                if (item != null)
                    return true;

            foreach (var item in this.GetBorderFills())
                if (item != null)
                    return true;

            return false;
        }

        internal TablePartBorderStyle Clone()
        {
            var clone = new TablePartBorderStyle();
            // The fill entries are placed into the clone's array as they are, while each non-null
            // line data entry is copied with its Clone method.
            for (int i = 0; i < GetBorderFills().Length; i++)
                clone.GetBorderFills()[i] = GetBorderFills()[i];
            for (int i = 0; i < lineFormatData.Length; i++)
                clone.lineFormatData[i] = lineFormatData[i] == null ? null : (GemBox.DrawingML.LineFormatData)lineFormatData[i].Clone();

            return clone;
        }

        public IEnumerator<LineFormat> GetEnumerator()
        {
            // Yields all eight border types in index order, creating any LineFormat not yet
            // cached.
            for (int i = 0; i < lineFormats.Length; i++)
                yield return this[(TableCellBorderType)i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Direct slot access with no range check beyond the array's own bounds.
        /// </summary>
        internal GemBox.DrawingML.LineFormatData GetBorderData(TableCellBorderType borderType)
        {
            return this.lineFormatData[(int)borderType];
        }

        internal void SetBorderData(TableCellBorderType borderType, GemBox.DrawingML.LineFormatData value)
        {
            this.lineFormatData[(int)borderType] = value;
        }
    }
}
