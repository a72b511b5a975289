/*
 * Stage that wraps a source IBitSet. When the header supplies a PackedBitTable, it maps every
 * sample through that table and subtracts a per-column offset. Without a table, it hands each call
 * to the source. Construction reads the table and then builds bitOffsets, so GetSeventhCount and
 * GetCountLimit decide the array's size and values. These two consult the table first.
 * TransformBlock has the source refill a cached integer or float block, then writes the mapped
 * values into the caller's buffer row by row. The GetCount* overrides ignore their index arguments
 * and forward storageIndex to inner.
 */
using System;
using System.Text;

internal sealed class ColumnFunction : BaseTransformPattern
{
    internal int[] bitOffsets;
    internal int storageIndex;
    private readonly PackedBitTable bitTable;

    protected internal ColumnFunction(IBitSet op, Jp2Header header) : base( op, header )
    {
        bitTable = header.GetBitTable();
        // This must run after bitTable is assigned, because GetSeventhCount and GetCountLimit read
        // it.
        InitializeOffsets();
    }

    public override int GetSeventhCount()
    {
        if (bitTable != null)
            return bitTable.GetColumnCount();
        return source.GetSeventhCount();
    }

    public new static IBitSet Create3(IBitSet op, Jp2Header header)
    {
        return new ColumnFunction(op, header);
    }

    private void InitializeOffsets()
    {
        // With a table, construction accepts only one or three components, yet TransformBlock maps
        // only the single-component case.
        if (bitTable != null && componentCount != 1 && componentCount != 3)
            throw new FormulaException(StringTable.GetLabel(-535565943) + componentCount.ToString() + StringTable.GetLabel(-535565908));

        var numOfArgs = GetSeventhCount();
        bitOffsets = new int[numOfArgs];
        for (var c = 0; c < numOfArgs; c++)
        {
            // Each offset is 2^(width-1). For a width of 8, the offset is 1 << 7 = 128, so a table
            // value of 200 comes out as 72.
            bitOffsets[c] = (1 << (GetCountLimit(c) - 1));
        }
    }

    public override LayoutResult TransformBlock(LayoutResult retval, int resultRowIndex)
    {
        // Without a table, the source's block is returned unchanged.
        if (bitTable == null)
            return source.TransformBlock(retval, resultRowIndex);

        // Any other component count is logged at level 2 and falls back to the unmapped source
        // block instead of throwing.
        if (componentCount != 1)
        {
            var msg = StringTable.GetLabel(-535565879) + Convert.ToString(componentCount) + StringTable.GetLabel(-535566021);
            DiagnosticLog.GetInstance().Write(2, msg);
            return source.TransformBlock(retval, resultRowIndex);
        }

        int rcol, rend;
        int col;
        int rnr;
        rend = (-1);
        rcol = (-1);
        rnr = (-1);

        BaseTransformPattern.EnsureBuffer(retval);

        // Rank 3 is handled as an IntGrid with int samples, and rank 4 as a FloatBuffer. Any other
        // rank throws.
        switch (retval.Rank())
        {
            case 3:
                // CopyDimensions is applied between the cached block and retval before the source
                // refills the block; its backing array is then read directly.
                BaseTransformPattern.CopyDimensions(coefficientBlocks[0], retval);
                coefficientBlocks[0] = (IntGrid)source.ApplyTransform(coefficientBlocks[0], 0);
                mcuIndices[0] = (int[])coefficientBlocks[0].Data();
                var rdd = ((IntGrid)retval).GetValues();
                for (col = 0; col < retval.Height; col++)
                {
                    // A source row starts at Offset + col * Stride and spans Width entries. For
                    // example, Offset 4, Stride 10 and Width 8 make row 2 cover indices 24 to 31.
                    var ai = coefficientBlocks[0].Offset + col * coefficientBlocks[0].Stride;
                    rend = ai + coefficientBlocks[0].Width;
                    var row = retval.Offset + col * retval.Stride;
                    rcol = row;
                    rnr = ai;
                    while (rnr < rend)
                    {
                        // Each sample plus shiftAmounts[0] becomes the column index into the table
                        // row resultRowIndex. bitOffsets is indexed by resultRowIndex as well.
                        rdd[rcol] = bitTable.GetValue(resultRowIndex, mcuIndices[0][rnr] + shiftAmounts[0]) - bitOffsets[resultRowIndex];
                        rnr++;
                        rcol++;
                    }
                }
                retval.Precision = coefficientBlocks[0].Precision;
                break;
            case 4:
                {
                    BaseTransformPattern.CopyDimensions(quantTables[0], retval);
                    quantTables[0] = (FloatBuffer)source.ApplyTransform(quantTables[0], 0);
                    scaleFactors[0] = (float[])quantTables[0].Data();
                    var re = ((FloatBuffer)retval).GetFloatValues();
                    for (col = 0; col < retval.Height; col++)
                    {
                        var ai = quantTables[0].Offset + col * quantTables[0].Stride;
                        rend = ai + quantTables[0].Width;
                        var row = retval.Offset + col * retval.Stride;
                        rcol = row;
                        rnr = ai;
                        while (rnr < rend)
                        {
                            // The cast truncates float samples to int before the table lookup, so
                            // 3.9 reads column 3.
                            re[rcol] = (bitTable.GetValue(resultRowIndex, (int)scaleFactors[0][rnr] + shiftAmounts[0]) - bitOffsets[resultRowIndex]);
                            rnr++;
                            rcol++;
                        }
                    }
                    retval.Precision = quantTables[0].Precision;
                    break;
                }
            default:
                throw new ArgumentException(StringTable.GetLabel(-535566047));
        }

        // Afterwards the buffer is described as packed: it starts at index 0 and has a new row
        // every Width entries.
        retval.Offset = 0;
        retval.Stride = retval.Width;
        return retval;
    }

    public override string ToString()
    {
        // With a table, the text lists the column count, storageIndex, and each column's bit width
        // and signedness.
        var sb = new StringBuilder(StringTable.GetLabel(-535566011));
        var sb2 = new StringBuilder(StringTable.GetLabel(-535569822) + NewLineText);

        if (bitTable != null)
        {
            sb2.Append(StringTable.GetLabel(-535566518)).Append(GetSeventhCount()).Append(StringTable.GetLabel(-535566184)).Append(storageIndex);
            for (var i = 0; i < GetSeventhCount(); i++)
            {
                sb2.Append(NewLineText).Append(StringTable.GetLabel(-535566200)).Append(i).Append(StringTable.GetLabel(-535621664)).Append(bitTable.GetBitWidth(i)).Append(StringTable.GetLabel(-535566201)).Append(bitTable.IsSigned(i) ? StringTable.GetLabel(-535566120) : StringTable.GetLabel(-535566157));
            }
        }
        else
        {
            sb2.Append(StringTable.GetLabel(-535566133));
        }

        sb.Append(Jp2Header.Indent(StringTable.GetLabel(-535569822), sb2));
        return sb.Append(']').ToString();
    }

    public override LayoutResult ApplyTransform(LayoutResult retval, int resultRowIndex)
    {
        // Both entry points share the same mapping path.
        return TransformBlock(retval, resultRowIndex);
    }

    public override int GetCountLimit(int idx)
    {
        if (bitTable != null)
            return bitTable.GetBitWidth(idx);
        return source.GetCountLimit(idx);
    }

    /// <summary>
    /// The passed index is ignored here and in the overrides below: inner is always asked about
    /// storageIndex, so every output index reports the same stored component.
    /// </summary>
    public override int GetCountAt(int resultRowIndex)
    {
        return inner.GetCountAt(storageIndex);
    }

    public override int GetCountFrom(int resultRowIndex)
    {
        return inner.GetCountFrom(storageIndex);
    }

    public override int GetCountRange(int resultColumnIndex, int resultRowIndex)
    {
        return inner.GetCountRange(resultColumnIndex, storageIndex);
    }

    public override int GetCountSpan(int resultColumnIndex, int resultRowIndex)
    {
        return inner.GetCountSpan(resultColumnIndex, storageIndex);
    }

    public override int GetCountOffset(int resultColumnIndex)
    {
        return inner.GetCountOffset(storageIndex);
    }

    public override int GetCountScale(int resultColumnIndex)
    {
        return inner.GetCountScale(storageIndex);
    }

    public override int GetCountIndex(int resultColumnIndex)
    {
        return inner.GetCountIndex(storageIndex);
    }

    public override int GetCountBase(int resultColumnIndex)
    {
        return inner.GetCountBase(storageIndex);
    }
}
