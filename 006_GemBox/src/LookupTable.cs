/*
 * Sampled lookup table that stores its output rows as floats, together with one size byte per
 * input dimension and a value format. The byte and ushort constructors scale integer samples into
 * the 0 to 1 range and set the format themselves, while the float constructor keeps values and
 * format as given. Every constructor ends with Validate, which checks the sizes, the row width and
 * the row count. Equality compares the rows and sizes by content.
 */
using System;
using System.Linq;

internal sealed class LookupTable : IEquatable<LookupTable> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[][] values;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly jbr format;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int dataLength;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int columnCount;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] data;

    /// <summary>
    /// The float rows are stored without being copied or scaled. An empty table fails at table[0]
    /// before Validate runs.
    /// </summary>
    public LookupTable(float[][] table, byte[] sizes, jbr valueFormat) {
        Guard.NotNull(table, ResourceStrings.GetString(-1865154645));
        Guard.NotNull(sizes, ResourceStrings.GetString(-1865154658));
        values = table;
        format = valueFormat;
        // dataLength is the number of input dimensions. columnCount is taken from the first row,
        // and Validate checks the other rows against it.
        dataLength = sizes.Length;
        columnCount = table[0].Length;
        data = sizes;
        Validate();
    }

    /// <summary>
    /// Each sample is divided by 65535, so 65535 becomes 1.0 and 32768 becomes about 0.50001.
    /// </summary>
    public LookupTable(ushort[][] table, byte[] sizes) {
        Guard.NotNull(table, ResourceStrings.GetString(-1865154645));
        Guard.NotNull(sizes, ResourceStrings.GetString(-1865154658));

        values = new float[table.Length][];
        for (int i = 0; i < table.Length; i++) {
            GetValues()[i] = new float[table[i].Length];
            for (int j = 0; j < table[i].Length; j++) {
                GetValues()[i][j] = (float)table[i][j] / ushort.MaxValue;
            }
        }

        format = jbr.UInt16;
        dataLength = sizes.Length;
        columnCount = table[0].Length;
        data = sizes;

        Validate();
    }

    /// <summary>
    /// Each sample is divided by 255. For example, 255 becomes 1.0 and 51 becomes 0.2.
    /// </summary>
    public LookupTable(byte[][] table, byte[] sizes) {
        Guard.NotNull(table, ResourceStrings.GetString(-1865154645));
        Guard.NotNull(sizes, ResourceStrings.GetString(-1865154658));

        values = new float[table.Length][];
        for (int i = 0; i < table.Length; i++) {
            GetValues()[i] = new float[table[i].Length];
            for (int j = 0; j < table[i].Length; j++) {
                GetValues()[i][j] = (float)table[i][j] / byte.MaxValue;
            }
        }

        format = jbr.UInt8;
        dataLength = sizes.Length;
        columnCount = table[0].Length;
        data = sizes;

        Validate();
    }

    public float[][] GetValues() {
        return values;
    }

    public jbr GetFormat() {
        return format;
    }

    public int GetDataLength() {
        return dataLength;
    }

    public int GetColumnCount() {
        return columnCount;
    }

    public byte[] GetData() {
        return data;
    }

    public bool Equals(LookupTable other) {
        if (other == null) {
            return false;
        }

        if (ReferenceEquals(this, other)) {
            return true;
        }

        // Rows and size bytes are compared element by element, so separately built tables with
        // equal contents are equal.
        return ValuesEqual(other) && GetFormat() == other.GetFormat() && GetDataLength() == other.GetDataLength() &&
               GetColumnCount() == other.GetColumnCount() && GetData().AsSpan().SequenceEqual(other.GetData());
    }

    public override bool Equals(object obj) {
        return obj is LookupTable table && Equals(table);
    }

    public override int GetHashCode() {
        return HashCombiner.Of(GetValues(), GetFormat(), GetDataLength(), GetColumnCount(), GetData());
    }

    /// <summary>
    /// Returns false as soon as the row counts differ or any row differs in length or in any
    /// element.
    /// </summary>
    private bool ValuesEqual(LookupTable other) {
        if (GetValues().Length != other.GetValues().Length) {
            return false;
        }

        for (int i = 0; i < GetValues().Length; i++) {
            if (!GetValues()[i].AsSpan().SequenceEqual(other.GetValues()[i])) {
                return false;
            }
        }

        return true;
    }

    private void Validate() {
        // Both the dimension count and the column count must lie between 1 and 15.
        Guard.InRange(GetDataLength(), 1, 15, ResourceStrings.GetString(-1865154679));

        Guard.InRange(GetColumnCount(), 1, 15, ResourceStrings.GetString(-1865154591));

        // For example, with columnCount 3, any row of length 2 or 4 fails this check.
        Guard.IsFalse(GetValues().Any((float[] row) => row.Length != GetColumnCount()), ResourceStrings.GetString(-1865154600),
            ResourceStrings.GetString(-1865154613));

        // The expected row count is the product of the sizes of all input dimensions. With sizes
        // {2, 2, 2} this gives 2*2*2 = 8 rows.
        int expected = 1;
        // A size of 0 makes the expected row count 0.
        for (int i = 0; i < GetDataLength(); i++) {
            expected *= GetData()[i];
        }

        Guard.IsTrue(GetValues().Length == expected, ResourceStrings.GetString(-1865154600), ResourceStrings.GetString(-1865155054));
    }
}
