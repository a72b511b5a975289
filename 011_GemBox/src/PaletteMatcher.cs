/*
 * Maps a color to the nearest palette entry and returns both its index and the palette color. The
 * constructor and ReplaceColors convert every palette color into the packed array ofd. FindNearest
 * packs the query and checks the cache ofe, which is keyed on the top bits of each channel. On a
 * miss it runs a linear squared-distance search over ofd and stores the winning index back in the
 * cache. ReplaceColors rebuilds ofd and then calls ofs on the cache, and Dispose releases the
 * cache.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class PaletteMatcher<TPixel> : IDisposable where TPixel : unmanaged, IPixel<TPixel> {

    public PaletteMatcher(RenderContext2 context, ReadOnlyMemory<TPixel> colors) {

        off = context;

        SetColors(colors);
        ofd = new CompressedValue[colors.Length];

        ofe = new(context.GetPolicy());

        // Fills ofd in palette order, so ofd[i] is the packed form of color i.
        ScanlineConverter<TPixel>.cfzd
            .__ne3fdca2e5caa29d1e777c682(context, GetColors().Span, ofd)
        ;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ReadOnlyMemory<TPixel> GetColors() => ofg;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void SetColors(ReadOnlyMemory<TPixel> colors) => ofg = colors;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Int32 FindNearest(TPixel color, out TPixel match) {

        // This takes a reference to the first palette color, so matches are read by offset without
        // bounds checks.
        ref var colorsStart = ref MemoryMarshal.GetReference(GetColors().Span);

        Unsafe.SkipInit(out CompressedValue packed);
        color.__ne3fdca2e5caa29d1e777c682(ref packed);

        // A hit returns the cached index even for a color that was never searched, when it shares
        // a slot with a color that was.
        if (!ofe.TryLookup(packed, out var index))
            return SearchNearest(packed, ref colorsStart, out match);

        match = Unsafe.Add(ref colorsStart, index);
        return index;
    }

    public void ReplaceColors(ReadOnlyMemory<TPixel> colors) {

        SetColors(colors);
        ofd = new CompressedValue[colors.Length];

        ScanlineConverter<TPixel>.cfzd
            .__ne3fdca2e5caa29d1e777c682(off, GetColors().Span, ofd)
        ;

        ofe.ofs();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private Int32 SearchNearest(CompressedValue packed, ref TPixel colorsStart, out TPixel match) {

        Int32 i;
        var nearest = 0;
        var nearestDistance = Single.MaxValue;

        for (i = 0; i < ofd.Length; i++) {
            // An exact match stops the scan at once. Otherwise the strict < keeps the earliest
            // index on ties, and an empty palette leaves nearest at 0.
            var distance = DistanceSquared(packed, ofd[i]);
            if (distance == 0) {
                nearest = i;
                break;
            }
            if (distance < nearestDistance) {
                nearest = i;
                nearestDistance = distance;
            }
        }

        // The index is cast to Byte before caching.
        ofe.StoreIndex(packed, (Byte)nearest);

        match = Unsafe.Add(ref colorsStart, nearest);
        return nearest;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Int32 DistanceSquared(CompressedValue left, CompressedValue right) {
        // Sums squared differences over the four channels; for (10,0,0,0) against (7,4,0,0) that
        // is 9 + 16 = 25.
        var first = left.bcld - right.bcld;
        var second = left.bcle - right.bcle;
        var third = left.bclf - right.bclf;
        var fourth = left.bclg - right.bclg;
        return first * first + second * second + third * third + fourth * fourth;
    }

    public void Dispose() {
        ofe.Dispose();
    }

    private partial struct PaletteCache : IDisposable {

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe void StoreIndex(CompressedValue color, Byte index) {
            // Dropping the low 3 bits puts colors that differ only there in one slot; channel
            // values 200 and 207 both give 25.
            var first = color.bcld >> 3;
            var second = color.bcle >> 3;
            var third = color.bclf >> 3;
            var fourth = color.bclg >> 3;
            var slot = ComputeSlot(first, second, third, fourth);
            ofp[slot] = index;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe Boolean TryLookup(CompressedValue color, out Int16 index) {
            var first = color.bcld >> 3;
            var second = color.bcle >> 3;
            var third = color.bclf >> 3;
            var fourth = color.bclg >> 3;
            var slot = ComputeSlot(first, second, third, fourth);
            index = ofp[slot];
            // A stored entry counts as a hit only when it is greater than -1.
            return index > -1;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Int32 ComputeSlot(Int32 first, Int32 second, Int32 third, Int32 fourth) {
            // With first = 1 and the other channels 0, the slot is 32768 + 2048 + 1024 + 64 + 32 +
            // 1 = 35939.
            return (first << 15) + (first << 11) + (second << 10) + (first << 10) + (first << 6)
                + (second << 5) + ((first + second + third) << 5) + first + second + third + fourth;
        }

        public void Dispose() {
            // Both ofn and ofo are disposed only when ofo is non-null.
            if (ofo != null) {
                ofn.Dispose();
                ofo.Dispose();
            }
        }
    }
}
