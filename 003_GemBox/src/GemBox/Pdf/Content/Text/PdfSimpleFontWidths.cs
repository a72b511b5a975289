/*
 * Holds glyph widths indexed by single-byte character code, in one of two layouts. The public
 * constructor takes a dense array starting at firstChar; its indexer subtracts firstChar and
 * returns NaN outside FirstChar..LastChar. The internal constructor allocates 256 slots that Add
 * fills directly, and once count is non-zero the indexer reads values[code] with no range check.
 */
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Content.Text
{
    internal sealed class PdfSimpleFontWidths
    {
        #region Fields, events, delegates

        private readonly double[] values;


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte firstChar;


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte lastChar;


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte count;


        #endregion


        #region Properties and indexers

        public byte FirstChar => this.firstChar;


        public byte LastChar => this.lastChar;


        internal byte Count => this.count;


        #endregion


        #region Constructors and destructors

        public PdfSimpleFontWidths(byte firstChar, byte lastChar, double[] values)
        {
            this.firstChar = firstChar;
            this.lastChar = lastChar;
            this.values = values;
        }


        /// <summary>
        /// firstChar starts at 255 and lastChar at 0, so the first Add sets both. Before any Add
        /// the range is empty and every lookup returns NaN.
        /// </summary>
        internal PdfSimpleFontWidths()
        {
            this.firstChar = byte.MaxValue;
            this.values = new double[byte.MaxValue + 1];
        }

        #endregion


        #region Methods (public only)

        public double this[byte value]
        {
            get
            {
                if (this.count == 0)
                {
                    if (value < this.firstChar || value > this.lastChar)
                        return Double.NaN;

                    return this.values[value - this.firstChar];
                }
                else
                {
                    // Codes never passed to Add return 0, the array's default. For example, after
                    // Add(65, 500), this[65] is 500 and this[66] is 0.
                    return this.values[value];
                }
            }
        }

        #endregion


        #region Methods (internal only)

        /// <summary>
        /// Adding the same code twice overwrites its width but increments count twice.
        /// </summary>
        internal void Add(byte code, double width)
        {
            if (code < this.firstChar)
                this.firstChar = code;

            if (code > this.lastChar)
                this.lastChar = code;

            this.values[code] = width;

            this.count++;
        }

        #endregion
    }
}
