using External.NPOI.HSSF.Record;
using System;
using System.Text;

/// <summary>
/// Bounds go to the base as first row, last row, first column, last column; the stream constructor,
/// WriteTo and Copy all rely on that order.
/// </summary>
internal sealed class RangeAddress : AreaReferenceBase {
    /// <param name="firstRow">first row index</param>
    /// <param name="lastRow">last row index</param>
    /// <param name="firstColumn">first column index</param>
    /// <param name="lastColumn">last column index</param>
    /// <summary>pass in a valid range, or throws ArgumentException</summary>
    public RangeAddress(int firstRow, int lastRow, int firstColumn, int lastColumn) : base(firstRow, lastRow, firstColumn, lastColumn) {
        if (lastRow < firstRow || lastColumn < firstColumn) {
            throw new ArgumentException(StringTable.GetLabel(-535815456));
        }
    }

    /// <summary>Reads the range from a record stream.</summary>
    /// <param name="input">The record stream.</param>
    public RangeAddress(RecordInputStream input) : base(ReadFirstRow(input), input.ReadUShort(), input.ReadUShort(), input.ReadUShort()) {
    }

    /// <summary>
    /// As the first base argument this runs before the other three reads. Eight bytes covers all
    /// four 16-bit fields, so a short record fails before any read.
    /// </summary>
    private static int ReadFirstRow(RecordInputStream input) {
        if (input.Remaining < 8) {
            throw new ChainException(StringTable.GetLabel(-535815617));
        }
        return input.ReadUShort();
    }

    /// <summary>Writes the range to the specified writer.</summary>
    /// <param name="writer">The writer.</param>
    public void WriteTo(BiffWriter writer) {
        writer.WriteShort(ayed());
        writer.WriteShort(ayeh());
        writer.WriteShort(ayeb());
        writer.WriteShort(ayef());
    }

    /// <summary>Formats the range as a reference string.</summary>
    public string FormatReference() {
        return FormatReference(null, false);
    }

    /// <summary>Formats the range as a reference string, optionally prefixed with a sheet name.</summary>
    /// <param name="sheetName">The sheet name, or null.</param>
    /// <param name="useAbsoluteAddress">if set to <c>true</c> absolute references are written.</param>
    public string FormatReference(string sheetName, bool useAbsoluteAddress) {
        StringBuilder builder = new StringBuilder();
        if (sheetName != null) {
            builder.Append(RefWriter.Quote(sheetName));
            builder.Append('!');
        }
        AreaReference topLeft = new AreaReference(ayed(), ayeb(), useAbsoluteAddress, useAbsoluteAddress);
        AreaReference bottomRight = new AreaReference(ayeh(), ayef(), useAbsoluteAddress, useAbsoluteAddress);
        builder.Append(topLeft.FormatReference());
        // Differing corners give "first:last"; equal corners give one reference alone unless
        // aydz() or ayea() is true.
        if (!topLeft.Equals((object)bottomRight) || aydz() || ayea()) {
            builder.Append(':');
            builder.Append(bottomRight.FormatReference());
        }
        return builder.ToString();
    }

    /// <summary> make a copy of this one, just like in clone method</summary>
    /// <returns>copy of this instance</returns>
    public RangeAddress Copy() {
        return new RangeAddress(ayed(), ayeh(), ayeb(), ayef());
    }

    /// <summary>Converts a byte count to a bit count.</summary>
    public static int BytesToBits(int a) {
        return a * 8;
    }

    /// <summary>
    /// Convenience function for parsing
    /// an area reference string such as A1:D2 or A1 into a range address.
    ///</summary>
    /// <param name="a">the String Area Reference </param>
    /// <returns>Range address created from given String representation</returns>
    public static RangeAddress Parse(string a) {
        // Only the first separator splits the text; without one, both corners come from the same
        // reference.
        int num = a.IndexOf(StringTable.GetLabel(-535622782), System.StringComparison.Ordinal);
        AreaReference from;
        AreaReference to;
        if (num == -1) {
            from = new AreaReference(a);
            to = from;
        } else {
            from = new AreaReference(a.Substring(0, num));
            to = new AreaReference(a.Substring(num + 1));
        }
        // A second corner above or left of the first makes the constructor throw, so reversed
        // ranges are rejected, not reordered.
        return new RangeAddress(from.GetRowIndex(), to.GetRowIndex(), (int)from.GetColumnIndex(), (int)to.GetColumnIndex());
    }
}
