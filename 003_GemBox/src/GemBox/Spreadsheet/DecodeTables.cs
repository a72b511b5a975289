/*
 * Builds a fixed list of CoordinateScale entries once and exposes them by position. The private
 * constructor fills the list through Initialize, which calls AddGroup once per parameter set.
 * AddGroup expands each set into one AddTable call per combination of offset and sign, and
 * AddTable appends the entry. Lookups use only the list index, so the order of the calls in
 * Initialize and of the loops in AddGroup decides which entry each index returns.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
    internal sealed class DecodeTables
    {
        /// <summary>
        /// Single shared instance. Its list is filled during construction, and nothing adds to it
        /// afterwards because AddGroup and AddTable are reached only from Initialize.
        /// </summary>
        internal static readonly DecodeTables Instance = new DecodeTables();
        private readonly System.Collections.Generic.List<CoordinateScale> tables = new System.Collections.Generic.List<CoordinateScale>();
        private DecodeTables() {
            this.Initialize();
        }

        /// <summary>
        /// Indexes straight into the list, so any index outside 0 to 127 throws from List&lt;T&gt;.
        /// </summary>
        public CoordinateScale this[int index]
        {
            get
            {
                return this.tables[index];
            }
        }

        /// <summary>
        /// Adds 128 entries in total: 10 from each of the two single-axis groups, 16 from each of
        /// the four order-2 groups, 12 from each of the three order-3 groups, and 4 from each of
        /// the last two. Index 0 is order 2 with 0 rows, 8 columns, column offset 0 and column sign
        /// -1, and index 1 is the same with sign +1.
        /// </summary>
        private void Initialize() {
            this.AddGroup(2, 0, 8, System.Array.Empty<ushort>(), new ushort[] { 0, 256, 512, 768, 1024 });
            this.AddGroup(2, 8, 0, new ushort[] { 0, 256, 512, 768, 1024 }, System.Array.Empty<ushort>());
            this.AddGroup(2, 4, 4, new ushort[] { 1 }, new ushort[] { 1, 17, 33, 49 });
            this.AddGroup(2, 4, 4, new ushort[] { 17 }, new ushort[] { 1, 17, 33, 49 });
            this.AddGroup(2, 4, 4, new ushort[] { 33 }, new ushort[] { 1, 17, 33, 49 });
            this.AddGroup(2, 4, 4, new ushort[] { 49 }, new ushort[] { 1, 17, 33, 49 });
            this.AddGroup(3, 8, 8, new ushort[] { 1 }, new ushort[] { 1, 257, 513 });
            this.AddGroup(3, 8, 8, new ushort[] { 257 }, new ushort[] { 1, 257, 513 });
            this.AddGroup(3, 8, 8, new ushort[] { 513 }, new ushort[] { 1, 257, 513 });
            // A one-element array holds the value 0, so these groups are not treated as empty and
            // go through the nested loop with both offsets 0.
            this.AddGroup(4, 12, 12, new ushort[ 1 ], new ushort[ 1 ]);
            this.AddGroup(5, 16, 16, new ushort[ 1 ], new ushort[ 1 ]);
        }

        private void AddGroup(byte order, byte rows, byte columns, ushort[] rowOffsets, ushort[] columnOffsets) {
            // Array Equals compares references, so this branch runs only when the caller passes
            // the shared Array.Empty instance. Any other zero-length array falls through to the
            // nested loop and adds nothing.
            if (rowOffsets.Equals(System.Array.Empty<ushort>())) {
                for (int i = 0; i < columnOffsets.Length; i++) {
                    this.AddTable(order, rows, columns, 0, columnOffsets[i], 0, -1);
                    this.AddTable(order, rows, columns, 0, columnOffsets[i], 0, 1);
                }
                return;
            }
            if (columnOffsets.Equals(System.Array.Empty<ushort>())) {
                for (int i = 0; i < rowOffsets.Length; i++) {
                    this.AddTable(order, rows, columns, rowOffsets[i], 0, -1, 0);
                    this.AddTable(order, rows, columns, rowOffsets[i], 0, 1, 0);
                }
                return;
            }
            for (int i = 0; i < rowOffsets.Length; i++) {
                ushort rowOffset = rowOffsets[i];
                for (int j = 0; j < columnOffsets.Length; j++) {
                    ushort columnOffset = columnOffsets[j];
                    this.AddTable(order, rows, columns, rowOffset, columnOffset, -1, -1);
                    this.AddTable(order, rows, columns, rowOffset, columnOffset, 1, -1);
                    this.AddTable(order, rows, columns, rowOffset, columnOffset, -1, 1);
                    this.AddTable(order, rows, columns, rowOffset, columnOffset, 1, 1);
                }
            }
        }

        private void AddTable(byte order, byte rows, byte columns, ushort rowOffset, ushort columnOffset, sbyte rowSign, sbyte columnSign) {
            CoordinateScale table = new CoordinateScale(order, rows, columns, rowOffset, columnOffset, rowSign, columnSign);
            this.tables.Add(table);
        }
    }
}
