/*
 * Holds several image-filter and resampling helpers plus a localized resource set.
 * RowWindowSampler reads one image row at a time into Vector4 values, mirroring rows and columns
 * that fall outside the region. It also adds or removes those values from integer bins chosen by
 * BinMath.spk for a given number of levels. SampleRange and SamplingContext bundle the values a
 * sampling pass works with, and the tile slice structs and pixel source constructors store their
 * arguments. LocalizedResourceSet derives its strings, weight and scale from the LocaleEntry items
 * returned by myx(), and throws on both double setters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class FlaggedPixelSource<TPixel> : ImageFilterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public FlaggedPixelSource(bool enabled)
    {
        aasd = enabled;
    }
}

internal sealed partial class NullableBoundsSource<TPixel> : ImageFilterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public NullableBoundsSource(Nullable<Padding> padding, bool enabled)
    {
        // The padding may be null and is stored as given, without a default being substituted.
        abdc = padding;
        abdb = enabled;
    }
}

internal sealed partial class ToggledPixelSource<TPixel> : ImageFilterBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public ToggledPixelSource(bool enabled)
    {
        abdd = enabled;
    }
}

internal static partial class TileSlices
{
    private readonly partial struct CompactTileSlice<TOperation, TElement> where TOperation : struct, IVectorElement<TElement> where TElement : unmanaged
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public CompactTileSlice(int start, int end, int offset, int stride, ColorChannel channel, in TOperation operation)
        {
            abdy = start;
            abdz = end;
            abea = offset;
            abeb = stride;
            abec = channel;
            abed = operation;
        }
    }

    private readonly partial struct WideTileSlice<TOperation, TElement> where TOperation : struct, IScalarElement<TElement> where TElement : unmanaged
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public WideTileSlice(int start, int end, int offset, int stride, ColorChannel channel, in TOperation operation)
        {
            abef = start;
            abeg = end;
            abeh = offset;
            abei = stride;
            abej = channel;
            abek = operation;
        }
    }
}

internal sealed partial class RowWindowSampler<TPixel> : ResampleBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    public RowWindowSampler(ComputeStream stream, int size, bool option, int count, int windowSize, PixelImage<TPixel> image, PixelBounds bounds) : base(stream, size, option, count, image, bounds)
    {
        // windowSize is passed with the values 2 and 100 to two ImageOps calls before it is
        // stored, so those checks run ahead of any use of the field.
        ImageOps.gik(windowSize, 2, ResourceLookup.jym(-59196062));
        ImageOps.gii(windowSize, 100, ResourceLookup.jym(-59196062));
        abev = windowSize;
    }

    private int GetWindowSize()
    {
        return abev;
    }

    /// <summary>
    /// Fills destination with count converted pixels from row y starting at column x, taking the
    /// slow per-pixel path only when the row would cross the left or right edge.
    /// </summary>
    private void ReadRow(PixelRegion<TPixel> region, Span<Vector4> destination, int x, int y, int count, ComputeStream stream)
    {
        int column, mirroredColumn, rightIndex, leftIndex;
        TPixel pixel;
        if (y < 0)
        {
            // Rows below zero go through VectorMath.pwh; rows at or past the height are mirrored
            // back, so height 8 and y 9 give overflow 1 and row 6.
            y = VectorMath.pwh(y);
        }
        else if (y >= region.ujy())
        {
            var overflow = y - region.ujy();
            y = region.ujy() - overflow - 1;
        }

        if (x < 0)
        {
            // Clearing first leaves any entries of destination beyond count at zero, since the
            // loop writes exactly count values.
            destination.Clear();
            leftIndex = 0;
            // A negative x takes this path alone; columns left of zero go through VectorMath.pwh
            // and columns past the right edge are mirrored back as in the branch below.
            for (mirroredColumn = x; mirroredColumn < x + count; mirroredColumn++)
            {
                ref var target = ref destination[leftIndex];
                pixel = region[mirroredColumn < 0 ? VectorMath.pwh(mirroredColumn) : mirroredColumn >= region.ujw() ? region.ujw() - (mirroredColumn - region.ujw()) - 1 : mirroredColumn, y];
                target = pixel.__nbcf768cb4b3d4dca0cfbd70c();
                leftIndex++;
            }

            return;
        }

        if (x + count > region.ujw())
        {
            // Reached only with x at or above zero, so the left edge needs no handling here.
            destination.Clear();
            rightIndex = 0;
            for (column = x; column < x + count; column++)
            {
                if (column >= region.ujw())
                {
                    // Columns past the right edge are mirrored back: width 8, column 10 gives
                    // excess 2 and index 5.
                    var excess = column - region.ujw();
                    ref var mirroredTarget = ref destination[rightIndex];
                    pixel = region[region.ujw() - excess - 1, y];
                    mirroredTarget = pixel.__nbcf768cb4b3d4dca0cfbd70c();
                }
                else
                {
                    ref var target = ref destination[rightIndex];
                    pixel = region[column, y];
                    target = pixel.__nbcf768cb4b3d4dca0cfbd70c();
                }

                rightIndex++;
            }

            return;
        }

        // Both edge checks have passed here, so x through x + count - 1 all lie inside the row and
        // can be sliced directly.
        ConvertRow(region.alns, destination, x, y, count, stream);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ConvertRow(PixelMemoryView<TPixel> view, Span<Vector4> destination, int x, int y, int count, ComputeStream stream)
    {
        // The whole row segment is converted in one bulk call using the given stream, rather than
        // pixel by pixel.
        ConvertKernels<TPixel>.alrz.__nbcf768cb4b3d4dca0cfbd70c(stream, (ReadOnlySpan<TPixel>)view.kvx(y).Slice(x, count), destination);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void IncrementBins(ref Vector4 values, ref int bins, int levels, int count)
    {
        for (nint i = 0; i < count; i++)
        {
            var bin = BinMath.spk(ref Unsafe.Add(ref values, i), levels);
            ref var slot = ref Unsafe.Add(ref bins, bin);
            slot = slot + 1;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void DecrementBins(ref Vector4 values, ref int bins, int levels, int count)
    {
        for (var i = 0; i < count; i++)
        {
            var bin = BinMath.spk(ref Unsafe.Add(ref values, i), levels);
            ref var slot = ref Unsafe.Add(ref bins, bin);
            slot = slot - 1;
        }
    }

    private readonly partial struct SamplingContext
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public SamplingContext(ComputeStream stream, RowWindowSampler<TPixel> sampler, PixelRegion<TPixel> region, ColorChannel channel, PixelMemoryView<TPixel> view, RowWindowSampler<TPixel>.SampleRange range, int start, int end, bool enabled)
        {
            abfb = stream;
            abfc = sampler;
            abfd = region;
            abfe = channel;
            abff = view;
            abfg = range;
            abfh = start;
            abfi = end;
            abfj = enabled;
        }
    }

    private sealed partial class SampleRange
    {
        /// <summary>
        /// length is the fifth argument but is stored in abfn, which GetLength reads; top and
        /// bottom come third and fourth.
        /// </summary>
        public SampleRange(int start, int end, int top, int bottom, int length)
        {
            abfl = start;
            abfm = end;
            abfo = top;
            abfp = bottom;
            abfn = length;
        }

        public int GetStart()
        {
            return abfl;
        }

        public int GetEnd()
        {
            return abfm;
        }

        public int GetLength()
        {
            return abfn;
        }

        public int GetTop()
        {
            return abfo;
        }

        public int GetBottom()
        {
            return abfp;
        }
    }
}

internal sealed class LocalizedResourceSet : MeasurementBase
{
    /// <summary>
    /// Reports writable even though SetWeight and the other double setter always throw.
    /// </summary>
    public override bool IsReadOnly()
    {
        return false;
    }

    /// <summary>
    /// Returns true as soon as any entry reports ofj as true, and false when no entry does,
    /// including when myx() yields nothing.
    /// </summary>
    internal override bool __nf2871fecd7f7135cee5cddf6()
    {
        foreach (var entry in myx())
        {
            if (((LocaleEntry) (object) entry).ofj())
            {
                return true;
            }
        }

        return false;
    }

    public override LocalizedStringSet GetLocalizedStrings()
    {
        // Builds the set from every culture and string pair across all entries, in entry order,
        // with duplicates left in place.
        return new LocalizedStringSet(StringTableFactory.ynb(LocalizedEntries), true);
    }

    public override double GetWeight()
    {
        // Weight and scale are read from the object returned by myx().kxn(), not from this set.
        return myx().kxn().__nd3970e270f8ff91fe811dad7();
    }

    public override void SetWeight(double value)
    {
        throw new NotSupportedException(ResourceLookup.jym(-59080951));
    }

    public override double GetScale()
    {
        return myx().kxn().GetScale();
    }

    public override void __nf122b70c41e0cadf912d1da0(double value)
    {
        throw new NotSupportedException(ResourceLookup.jym(-59080951));
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedEntries
    {
        // The local iterator is lazy, so myx() is walked anew each time the sequence is
        // enumerated. Each item is cast to LocaleEntry, and an item of another type throws
        // InvalidCastException then.
        get
        {
            return EnumerateEntries();

            IEnumerable<KeyValuePair<CultureInfo, string>> EnumerateEntries()
            {
                foreach (var entry in myx())
                {
                    var localeEntry = (LocaleEntry) (object) entry;
                    foreach (var pair in localeEntry.alqv)
                    {
                        yield return pair;
                    }
                }
            }
        }
    }
}
