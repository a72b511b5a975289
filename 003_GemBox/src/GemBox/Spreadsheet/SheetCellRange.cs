using System;
using System.Diagnostics;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Immutable key made of a sheet name and two corner references. A null name and an empty name
    /// are treated alike.
    /// </summary>
    internal readonly struct SheetCellRange : System.IEquatable<SheetCellRange>, System.IFormattable
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string sheetName;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly StringOrNumber first;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly StringOrNumber second;
        public SheetCellRange(string sheetName, StringOrNumber first, StringOrNumber second) {
            this.sheetName = sheetName;
            this.first = first;
            this.second = second;
        }

        /// <summary>Gets the first cell row and column relative positions.</summary>
        public StringOrNumber First() {
            return this.first;
        }

        /// <summary>Gets the last cell row and column relative positions.</summary>
        public StringOrNumber Second() {
            return this.second;
        }

        /// <summary>Gets the sheet name.</summary>
        public string Name() {
            // Normalizing null to empty keeps Equals and GetHashCode consistent for the two.
            return this.sheetName ?? string.Empty;
        }

        /// <summary>Checks whether the sheet name is missing.</summary>
        public bool IsEmpty() {
            return string.IsNullOrEmpty(this.sheetName);
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // Hashes the same normalized name and corners that Equals compares.
            return HashBuilder.Combine(this.Name().GetHashCode(), this.First().GetHashCode(), this.Second().GetHashCode());
        }

        public bool Equals(SheetCellRange other) {
            // Sheet names compare ordinally and case-sensitively.
            if (this.Name() == other.Name()) {
                if (this.First().Equals(other.First())) {
                    return this.Second().Equals(other.Second());
                }
            }
            return false;
        }

        public override bool Equals(object obj) {
            if (obj is SheetCellRange) {
                SheetCellRange other = (SheetCellRange)obj;
                return this.Equals(other);
            }
            return false;
        }

        public override string ToString() {
            return this.ToString(null, null);
        }

        public string ToString(string format, System.IFormatProvider formatProvider) {
            // The format arguments are the name followed by the first and second corners.
            return string.Format(formatProvider, StringTable.GetLabel(-535384430), this.Name(), this.First().ToString(format, formatProvider), this.Second().ToString(format, formatProvider));
        }

        /// <summary>Determines whether two ranges are equal.</summary>
        /// <param name="left">The first object to test for equality.</param>
        /// <param name="right">The second object to test for equality.</param>
        public static bool operator ==(SheetCellRange left, SheetCellRange right) {
            return left.Equals(right);
        }

        /// <summary>Determines whether two ranges are not equal.</summary>
        /// <param name="left">The first object to test for equality.</param>
        /// <param name="right">The second object to test for equality.</param>
        public static bool operator !=(SheetCellRange left, SheetCellRange right) {
            return !(left == right);
        }
    }
}
