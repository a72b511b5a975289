/*
 * Holds rows of float samples together with a byte lookup table, and checks at construction that
 * the shape of the rows agrees with that table. The float constructor keeps the caller's arrays.
 * The ushort and byte constructors build new rows by dividing each sample by its type's maximum.
 * Every constructor sets all fields before calling Validate, which reads them back through the
 * accessors. Equality compares every sample and every lookup byte, while the hash uses only sizes.
 */
using System;
using System.Linq;

internal sealed class NormalizedGrid : IEquatable<NormalizedGrid>
{
    #region Fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[][] rows;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SampleType valueType;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int lookupSize;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int rowLength;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] lookup;

    #endregion

    #region Constructors

    public NormalizedGrid(float[][] input, byte[] lut, SampleType bitsPerComponent)
    {
        Guard2.RequireNotNull(input, ResourceStrings.ResolveString(1898411852));

        Guard2.RequireNotNull(lut, ResourceStrings.ResolveString(1898411841));

        // The arrays are stored, not copied, so later changes made by the caller show through
        // Rows() without passing Validate again.
        this.rows = input;
        valueType = bitsPerComponent;
        lookupSize = lut.Length;
        // An empty input array fails here with an index error before Validate runs.
        rowLength = input[0].Length;
        lookup = lut;
        Validate();
    }

    public NormalizedGrid(ushort[][] input, byte[] lut)
    {
        Guard2.RequireNotNull(input, ResourceStrings.ResolveString(1898411852));

        Guard2.RequireNotNull(lut, ResourceStrings.ResolveString(1898411841));

        rows = new float[input.Length][];
        for (var i = 0; i < input.Length; ++i)
        {
            Rows()[i] = new float[input[i].Length];
            for (var j = 0; j < input[i].Length; ++j)
            {
                // Maps 0..65535 onto 0..1, so 65535 gives 1.0 and 32768 gives about 0.50001.
                Rows()[i][j] = ((float)input[i][j]) / 65535;
            }
        }

        valueType = SampleType.UInt16;
        lookupSize = lut.Length;
        rowLength = input[0].Length;
        lookup = lut;
        Validate();
    }

    public NormalizedGrid(byte[][] input, byte[] lut)
    {
        Guard2.RequireNotNull(input, ResourceStrings.ResolveString(1898411852));

        Guard2.RequireNotNull(lut, ResourceStrings.ResolveString(1898411841));

        rows = new float[input.Length][];
        for (var i = 0; i < input.Length; ++i)
        {
            Rows()[i] = new float[input[i].Length];
            for (var j = 0; j < input[i].Length; ++j)
            {
                // 255 gives 1.0, and 128 gives about 0.502.
                Rows()[i][j] = ((float)input[i][j]) / 255;
            }
        }

        valueType = SampleType.UInt8;
        lookupSize = lut.Length;
        rowLength = input[0].Length;
        lookup = lut;
        Validate();
    }

    #endregion

    #region Properties

    public float[][] Rows()
    {
        return rows;
    }

    public SampleType ValueType()
    {
        return valueType;
    }

    public int LookupSize()
    {
        return lookupSize;
    }

    public int RowLength()
    {
        return rowLength;
    }

    public byte[] Lookup()
    {
        return lookup;
    }

    #endregion

    #region Methods

    public bool Equals(NormalizedGrid other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Lookup bytes are compared by content, so two grids built from different lut arrays with
        // equal bytes are equal.
        return this.RowsEqual(other) && ValueType() == other.ValueType() &&
               LookupSize() == other.LookupSize() && RowLength() == other.RowLength() &&
               Lookup().AsSpan().SequenceEqual(other.Lookup());
    }

    public override bool Equals(object? obj)
    {
        return obj is NormalizedGrid other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Only sizes are hashed, so equal grids always share a hash, while grids that differ only
        // in sample or lookup values collide.
        return HashCode.Combine(ValueType(), LookupSize(), RowLength(), Rows().Length);
    }

    private bool RowsEqual(NormalizedGrid other)
    {
        if (Rows().Length != other.Rows().Length)
        {
            return false;
        }

        for (var i = 0; i < Rows().Length; ++i)
        {
            if (!Rows()[i].AsSpan().SequenceEqual(other.Rows()[i]))
            {
                return false;
            }
        }

        return true;
    }

    private void Validate()
    {
        // Both the lut length and the row length are checked with bounds 1 and 15 before the
        // per-row and row-count checks.
        Guard2.RequireInRange(LookupSize(), 1, 15, ResourceStrings.ResolveString(1898411886));

        Guard2.RequireInRange(RowLength(), 1, 15, ResourceStrings.ResolveString(1898411926));

        // Every row must have the first row's length, and a null row throws inside HasWrongLength.
        Guard2.RequireFalse(
            Rows().Any(HasWrongLength), ResourceStrings.ResolveString(1898411967), ResourceStrings.ResolveString(1898411948));

        // The expected row count is the product of the lut entries. Example: lut {2,2,2} gives
        // 2*2*2 = 8 rows.
        var maxWith = 1;

        for (var i = 0; i < LookupSize(); i++)
        {
            // Entries are bytes, so a zero entry makes the product 0, which no input can match
            // because the constructors already read input[0].
            maxWith *= Lookup()[i];
        }

        Guard2.RequireTrue(
            Rows().Length == maxWith, ResourceStrings.ResolveString(1898411967), ResourceStrings.ResolveString(1898411973));
    }

    private bool HasWrongLength(float[] array)
    {
        return !(array.Length == RowLength());
    }

    #endregion
}
