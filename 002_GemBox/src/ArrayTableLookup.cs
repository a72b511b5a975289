/*
 * Maps raw raster samples through a palette: each sample, plus an offset, indexes a palette
 * channel, and that entry minus a per-channel shift becomes the output value. The constructor
 * reads the palette from the reader and then builds the shift table, whose size and values come
 * from the palette when there is one. ApplyDefault routes to ApplyTable, which gets raw samples
 * through the base class's ApplyDefault, so a lookup never re-enters itself. Without a palette,
 * the entry count, the shifts and all reads fall back to the base class.
 */
#nullable enable

using System;
using System.Runtime.CompilerServices;

internal sealed class ArrayTableLookup : ArrayBase
{
    /// <summary>
    /// One value per palette output channel, subtracted from every looked-up entry; filled by
    /// InitializeShifts.
    /// </summary>
    internal int[] shiftTable = default!;

    internal int width;

    PackedBitTable? palette;

    protected internal ArrayTableLookup(ArrayStorage storage, PngReaderJp2 reader) : base(storage, reader)
    {
        // Must be assigned before InitializeShifts, because GetEntryCount and GetShift read it to
        // size and fill shiftTable.
        this.palette = reader.GetPalette();

        InitializeShifts();
    }

    [SpecialName]
    public override int GetEntryCount()
    {
        return palette is {} 
                   ? palette.ChannelCount()
                   : base.GetEntryCount();
    }

    public static ArrayStorage Create(ArrayStorage storage, PngReaderJp2 reader)
    {
        return new ArrayTableLookup(storage, reader);
    }

    void InitializeShifts()
    {
        // With a palette, only color space types 1 and 3 get past construction; ApplyTable still
        // uses palette data only for type 1 and falls back to the base class for type 3.
        if (palette is { } && colorSpaceType != 1 && colorSpaceType != 3)
            throw new CustomDataException($"Unsupported palette image color space type: {colorSpaceType}.");

        var num = GetEntryCount();
        shiftTable = new int[num];

        for (var index = 0; index < num; ++index)
            shiftTable[index] = 1 << GetShift(index) - 1;
    }

    public override PixelFormat4 ApplyTable(PixelFormat4 target, int channel)
    {
        if (palette == null)
            return base.ApplyTable(target, channel);

        // Check input.
        if (colorSpaceType != 1)
        {
            string message = $"A color space type of this palette image raster is unsupported: {Convert.ToString(colorSpaceType)}. " +
                             $"Use the {nameof(ArrayBase)} class to read this raw raster.";

            // Reports the unsupported type at level 2 and then returns the raw samples from the
            // base class instead of failing.
            ServiceLocator.GetCurrent().Report(2, message);
            return base.ApplyTable(target, channel);
        }

        int c, i, j, v;

        // Clear.
        Clear(target);

        // Format code 3 takes the integer path and 4 the float path; any other code throws.
        switch (target.GetFormatCode())
        {
            case 3:
            {
                PrepareTarget(intBuffers[0], target);
                // Calls the base ApplyDefault, not this class's override, which would route back
                // into ApplyTable and recurse; the raw samples land in the reused buffer.
                intBuffers[0] = (IntArray)base.ApplyDefault(intBuffers[0], 0);
                intData[0] = (int[])intBuffers[0].GetValue();

                // Retrieve raster data.
                var iarr = ((IntArray)target).GetIntValues();
                for (c = 0; c < target.channels; c++)
                {
                    // For each c, pitch samples are read starting at precision + c * offset in the
                    // source and written at the same relative place in the target.
                    var srcIndex = intBuffers[0].precision + (c * intBuffers[0].offset);
                    v = srcIndex + intBuffers[0].pitch;
                    var dstIndex = target.precision + (c * target.offset);
                    i = dstIndex;
                    j = srcIndex;
                    while (j < v)
                    {
                        // Example: a raw sample of 5 with a sample offset of 0 whose palette entry
                        // is 200, on an 8-bit channel, gives 200 - 128 = 72.
                        iarr[i] = palette.GetValue(channel, intData[0][j] + sampleOffsets[0]) - shiftTable[channel];
                        ++j; ++i;
                    }
                }
                target.isPlanar = intBuffers[0].isPlanar;
                break;
            }
            case 4:
            {
                PrepareTarget(floatBuffers[0], target);
                floatBuffers[0] = (FloatMatrix)base.ApplyDefault(floatBuffers[0], 0);
                floatData[0] = (float[])floatBuffers[0].GetValue();

                // Retrieve raster data.
                var farr = ((FloatMatrix)target).GetValues();
                for (c = 0; c < target.channels; c++)
                {
                    var srcIndex = floatBuffers[0].precision + (c * floatBuffers[0].offset);
                    v = srcIndex + floatBuffers[0].pitch;
                    var dstIndex = target.precision + (c * target.offset);
                    i = dstIndex;
                    j = srcIndex;
                    while (j < v)
                    {
                        // The float sample is truncated to an int before it is used as a palette
                        // index.
                        farr[i] = palette.GetValue(channel, (int)floatData[0][j] + sampleOffsets[0]) - shiftTable[channel];
                        ++j; ++i;
                    }
                }
                target.isPlanar = floatBuffers[0].isPlanar;
                break;
            }
            case 0:
            default:
                throw new ArgumentException(ResourceStrings.ResolveString(1898381739));
        }
        // Marks the output as starting at index 0 with a stride equal to pitch, to match how the
        // rows were written.
        target.precision = 0; target.offset = target.pitch;

        return target;
    }

    /// <summary>
    /// Returns the <see cref="System.String"/> that represents this raster view.
    /// </summary>
    public override string ToString()
    {
        // Builds a bracketed description: with a palette, the entry count, the width and each
        // channel's bit depth and signedness; without one, a single fixed text.
        System.Text.StringBuilder sb = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898381767));
        System.Text.StringBuilder offsets = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898386660) + ArrayBase.LineSeparator);

        if (palette != null)
        {
            offsets.Append(ResourceStrings.ResolveString(1898382284)).Append(GetEntryCount()).Append(ResourceStrings.ResolveString(1898381794)).Append(width);
            for (int c = 0; c < GetEntryCount(); c++)
            {
                offsets.Append(ArrayBase.LineSeparator).Append(ResourceStrings.ResolveString(1898382866)).Append(c).Append(ResourceStrings.ResolveString(1898437567)).Append(palette.GetBitDepth(c)).Append(ResourceStrings.ResolveString(1898382849)).Append(palette.IsSigned(c) ? ResourceStrings.ResolveString(1898382882) : ResourceStrings.ResolveString(1898382901));
            }
        }
        else
        {
            offsets.Append(ResourceStrings.ResolveString(1898382925));
        }
        sb.Append(PngReaderJp2.IndentLines(ResourceStrings.ResolveString(1898386660), offsets));
        return sb.Append(']').ToString();
    }

    public override PixelFormat4 ApplyDefault(PixelFormat4 target, int channel)
    {
        // Every read goes through the palette lookup whenever a palette exists.
        return ApplyTable(target, channel);
    }

    public override int GetShift(int channel)
    {
        // With a palette, a channel's shift is its bit depth, which InitializeShifts turns into
        // the value that gets subtracted.
        return palette is { } 
                   ? palette.GetBitDepth(channel)
                   : base.GetShift(channel);
    }

    public override int MinBit(int value)
    {
        return BitOps.MinBit(width);
    }

    public override int MaxBit(int value)
    {
        return BitOps.MaxBit(width);
    }

    public override int AndBits(int value, int mask)
    {
        return BitOps.AndBits(value, width);
    }

    public override int OrBits(int value, int mask)
    {
        return BitOps.OrBits(value, width);
    }

    public override int NotBits(int value)
    {
        return BitOps.NotBits(width);
    }

    public override int NegateBits(int value)
    {
        return BitOps.NegateBits(width);
    }

    public override int ReverseBits(int value)
    {
        return BitOps.ReverseBits(width);
    }

    public override int CountBits(int value)
    {
        return BitOps.CountBits(width);
    }
}
