/*
 * Presents the fill and the six border lines of a table cell style as format objects built over an
 * ITableCellStyle. Each border LineFormat is created the first time it is read, from the matching
 * style getter, and then cached, so later reads and writes share one object. Assigning a format
 * never replaces the cached object. The setter reads the property, which creates the object if
 * needed, and copies the given value's data into it. ToData takes a snapshot of all seven parts.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
    public sealed class TableCellFormat
    {
        /// <summary>
        /// The source of the border data. Each border getter queries it once, when its LineFormat
        /// is first created.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ITableCellStyle style;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FillFormat _fill;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LineFormat _topBorderLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LineFormat _bottomBorderLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LineFormat _leftBorderLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LineFormat _rightBorderLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LineFormat diagonalDownBorderLine;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LineFormat diagonalUpBorderLine;

        internal TableCellFormat(ITableCellStyle style)
        {
            this.style = style;
        }

        /// <summary>
        /// Assignment copies the given fill's data into this format's own Fill. A null value passes
        /// null to SetData.
        /// </summary>
        public FillFormat Fill
        {
            [param: AllowNull]
            set { Fill.SetData(value?.GetData()); }
        }

        public LineFormat TopBorderLine
        {
            get
            {
                // The LineFormat is built on the first read and kept, so GetTopBorder is called
                // once and later reads return the same instance.
                if (_topBorderLine == null)
                    _topBorderLine = new LineFormat(style.GetTopBorder());
                return _topBorderLine;
            }
            // Reading TopBorderLine here creates the cached object if needed, so an assignment
            // made before any read still works. A null value passes null data.
            [param: AllowNull]
            set { TopBorderLine.SetData(value?.GetData()); }
        }

        public LineFormat BottomBorderLine
        {
            get
            {
                if (_bottomBorderLine == null)
                    _bottomBorderLine = new LineFormat(style.GetBottomBorder());
                return _bottomBorderLine;
            }
            [param: AllowNull]
            set { BottomBorderLine.SetData(value?.GetData()); }
        }

        public LineFormat LeftBorderLine
        {
            get
            {
                if (_leftBorderLine == null)
                    _leftBorderLine = new LineFormat(style.GetLeftBorder());
                return _leftBorderLine;
            }
            [param: AllowNull]
            set { LeftBorderLine.SetData(value?.GetData()); }
        }

        public LineFormat RightBorderLine
        {
            get
            {
                if (_rightBorderLine == null)
                    _rightBorderLine = new LineFormat(style.GetRightBorder());
                return _rightBorderLine;
            }
            [param: AllowNull]
            set { RightBorderLine.SetData(value?.GetData()); }
        }

        public LineFormat DiagonalDownBorderLine
        {
            get
            {
                // The diagonal lines follow the same lazy pattern, taking their data from
                // GetDiagonalDown and GetDiagonalUp.
                if (diagonalDownBorderLine == null)
                    diagonalDownBorderLine = new LineFormat(style.GetDiagonalDown());
                return diagonalDownBorderLine;
            }
            [param: AllowNull]
            set { DiagonalDownBorderLine.SetData(value?.GetData()); }
        }

        public LineFormat DiagonalUpBorderLine
        {
            get
            {
                if (diagonalUpBorderLine == null)
                    diagonalUpBorderLine = new LineFormat(style.GetDiagonalUp());
                return diagonalUpBorderLine;
            }
            [param: AllowNull]
            set { DiagonalUpBorderLine.SetData(value?.GetData()); }
        }

        internal TableCellFormatData ToData()
        {
            // Reading every property to build the snapshot creates any border LineFormat not yet
            // cached, so after this call all six exist.
            return new TableCellFormatData
            {
                Fill = Fill.ToData(),
                LeftBorderLine = LeftBorderLine.ToData(),
                TopBorderLine = TopBorderLine.ToData(),
                RightBorderLine = RightBorderLine.ToData(),
                BottomBorderLine = BottomBorderLine.ToData(),
                DiagonalDownBorderLine = DiagonalDownBorderLine.ToData(),
                DiagonalUpBorderLine = DiagonalUpBorderLine.ToData()
            };
        }
    }
}
