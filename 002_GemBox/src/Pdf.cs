internal static partial class PdfArrayExtensions {
    public static T[] ToArray<T>(this System.Collections.Generic.IList<T> a) {
        if (a == null) {
            return null;
        }
        T[] b = new T[a.Count];
        a.CopyTo(b, 0);
        return b;
    }

    public static TOutput[] ToArray<TInput, TOutput>(this System.Collections.Generic.IList<TInput> a, System.Converter<TInput, TOutput> b) {
        if (a == null) {
            return null;
        }
        TOutput[] c = new TOutput[a.Count];
        for (int d = 0; d < c.Length; d++) {
            c[d] = b.Invoke(a[d]);
        }
        return c;
    }

    /// <summary>
    /// Pairs the two arrays element by element, passing b's range first and a's second to each
    /// RangeMapping. The result length comes from a, so b must hold at least as many ranges as a.
    /// </summary>
    public static RangeMapping[] PairRanges(this GemBox.Pdf.PdfNumberRange[] a, GemBox.Pdf.PdfNumberRange[] b) {
        RangeMapping[] c = new RangeMapping[a.Length];
        for (int d = 0; d < c.Length; d++) {
            c[d] = new RangeMapping(b[d], a[d]);
        }
        return c;
    }

    /// <summary>
    /// Same pairing as the array overload, but the result length comes from b, so here a must hold
    /// at least as many ranges as b.
    /// </summary>
    public static RangeMapping[] PairRanges(this System.Collections.Generic.IList<GemBox.Pdf.PdfNumberRange> a, GemBox.Pdf.PdfNumberRange[] b) {
        RangeMapping[] c = new RangeMapping[b.Length];
        for (int d = 0; d < c.Length; d++) {
            c[d] = new RangeMapping(b[d], a[d]);
        }
        return c;
    }

    /// <summary>
    /// Pairs every range in a with one shared range from 0 to 2^b−1; for b = 8 that is 0..255. When
    /// c is true, a's range goes first in each mapping, and when false the shared range goes first.
    /// </summary>
    public static RangeMapping[] PairRanges(this GemBox.Pdf.PdfNumberRange[] a, int b, bool c) {
        GemBox.Pdf.PdfNumberRange pdfRange = new GemBox.Pdf.PdfNumberRange(0, System.Math.Pow(2, b) - 1);
        RangeMapping[] result = new RangeMapping[a.Length];

        if (c) {
            for (int i = 0; i < result.Length; i++)
                result[i] = new RangeMapping(a[i], pdfRange);
        } else {
            for (int i = 0; i < result.Length; i++)
                result[i] = new RangeMapping(pdfRange, a[i]);
        }

        return result;
    }

    /// <summary>
    /// Turns each count into the range of valid indices below it: 4 becomes 0..3. A count of 0
    /// gives the range 0..-1.
    /// </summary>
    public static GemBox.Pdf.PdfNumberRange[] ToNumberRanges(this int[] a) {
        GemBox.Pdf.PdfNumberRange[] b = new GemBox.Pdf.PdfNumberRange[a.Length];
        for (int c = 0; c < b.Length; c++) {
            b[c] = new GemBox.Pdf.PdfNumberRange(0, a[c] - 1);
        }
        return b;
    }

    /// <summary>
    /// Clamps each value of b in place against the range at the same index. b must be at least as
    /// long as a, and extra values are left unchanged.
    /// </summary>
    public static void Clamp(this GemBox.Pdf.PdfNumberRange[] a, System.Span<double> b) {
        for (int c = 0; c < a.Length; c++) {
            a[c].Clamp(ref b[c]);
        }
    }

    /// <summary>
    /// Maps each value of b in place through the mapping at the same index. It returns the same
    /// span it was given, so calls can be chained.
    /// </summary>
    public static System.Span<double> Normalize(this RangeMapping[] a, System.Span<double> b) {
        for (int c = 0; c < a.Length; c++) {
            a[c].Map(ref b[c]);
        }
        return b;
    }

    /// <summary>
    /// Builds the enumerator in its not-yet-enumerated state (-2) and only stores the inputs. No
    /// values are read until the caller enumerates, and GetEnumerator then copies BitWidth and
    /// Source into the working fields.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<byte> ExpandToBytes(this System.Collections.Generic.IList<uint> a, int b) {
        PdfArrayExtensions.ByteSequenceEnumerator c = new PdfArrayExtensions.ByteSequenceEnumerator(-2);
        c.BitWidth = b;
        c.Source = a;
        return c;
    }

    /// <summary>
    /// Lazily splits bytes a[b] up to but not including a[c] into values d bits wide, with the most
    /// significant bits first. For example, byte 180 (10110100) with d = 2 yields 2, 3, 1, 0.
    /// Because this is an iterator, an unsupported d raises ArgumentException only once the first
    /// byte is reached during enumeration. If b &gt;= c, nothing is thrown.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<uint> UnpackBits(this System.Collections.Generic.IList<byte> a, int b, int c, int d) {
        for (int e = b; e < c; e++) {
            byte f = a[e];
            switch (d) {
                case 1:
                    yield return (uint)(f >> 7);
                    yield return (uint)(f >> 6 & 1);
                    yield return (uint)(f >> 5 & 1);
                    yield return (uint)(f >> 4 & 1);
                    yield return (uint)(f >> 3 & 1);
                    yield return (uint)(f >> 2 & 1);
                    yield return (uint)(f >> 1 & 1);
                    yield return f & 1u;
                    break;
                case 2:
                    yield return (uint)(f >> 6);
                    yield return (uint)(f >> 4 & 3);
                    yield return (uint)(f >> 2 & 3);
                    yield return f & 3u;
                    break;
                case 4:
                    yield return (uint)(f >> 4);
                    yield return f & 15u;
                    break;
                case 8:
                    yield return f;
                    break;
                // Reads three bytes f, g and h as two 12-bit values, for example 0x12, 0x34, 0x56
                // giving 0x123 and 0x456. The index e moves forward twice here, so the loop's own
                // e++ then lands on the next group.
                case 12:
                    {
                        byte g = a[++e];
                        byte h;
                        // The second value is yielded only when arjz returns true and fills h. The
                        // first value needs only f and g.
                        bool i = ByteSourceHelper.arjz<byte>(a, ++e, out h);
                        yield return (f & 255u) << 4 | (uint)(g >> 4);
                        if (i) {
                            yield return (g & 15u) << 8 | h;
                        }
                    }
                    break;
                // Wider values are read big-endian from the following bytes via a[++e]. The loop
                // bound c is tested only against the first byte of each group.
                case 16:
                    yield return (uint)(f << 8 | a[++e]);
                    break;
                case 24:
                    yield return (uint)(f << 16 | a[++e] << 8 | a[++e]);
                    break;
                case 32:
                    yield return (uint)(f << 24 | a[++e] << 16 | a[++e] << 8 | a[++e]);
                    break;
                default:
                    throw new System.ArgumentException(ResourceStrings.ResolveString(1898125010));
            }
        }
    }

    private sealed partial class ByteSequenceEnumerator : System.Collections.Generic.IEnumerable<byte>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<byte>, System.Collections.IEnumerator, System.IDisposable {
        public int BitWidth;
        public System.Collections.Generic.IList<uint> Source;
        /// <summary>
        /// state is -2 before GetEnumerator has been called and after Dispose. GetEnumerator sets
        /// it to 0 when it hands out an instance.
        /// </summary>
        private int state;
        private byte current;
        /// <summary>
        /// Records the creating thread, so GetEnumerator can decide whether this same instance may
        /// be reused as the enumerator.
        /// </summary>
        private int initialThreadId;
        private int bitWidth;
        private System.Collections.Generic.IList<uint> source;
        private int position;
        private uint value;
        private bool hasValue;
        private uint first;
        private uint second;
        private uint third;
        private uint fourth;

        [System.Diagnostics.DebuggerHidden]
        public ByteSequenceEnumerator(int a) {
            this.state = a;
            this.initialThreadId = System.Environment.CurrentManagedThreadId;
        }

        [System.Diagnostics.DebuggerHidden]
        void System.IDisposable.Dispose() {
            this.state = (-2);
        }

        byte System.Collections.Generic.IEnumerator<byte>.Current {
            [System.Diagnostics.DebuggerHidden]
            get {
                return this.current;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        void System.Collections.IEnumerator.Reset() {
            // Reset is not supported, so a fresh enumeration must come from calling GetEnumerator
            // again.
            throw new System.NotSupportedException();
        }

        object System.Collections.IEnumerator.Current {
            [System.Diagnostics.DebuggerHidden]
            get {
                return this.current;
            }
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.Generic.IEnumerator<byte> System.Collections.Generic.IEnumerable<byte>.GetEnumerator() {
            PdfArrayExtensions.ByteSequenceEnumerator a;
            // The first enumeration on the creating thread reuses this object. Any later or
            // cross-thread call gets a new instance, so concurrent enumerations do not share
            // position fields.
            if ((this.state == (-2) && (this.initialThreadId == System.Environment.CurrentManagedThreadId))) {
                this.state = 0;
                a = this;
            } else {
                a = new PdfArrayExtensions.ByteSequenceEnumerator(0);
            }
            // The public fields set by ExpandToBytes are copied into private ones. This way each
            // enumerator keeps its own inputs even if the public fields change later.
            a.source = this.Source;
            a.bitWidth = this.BitWidth;
            return a;
        }

        [System.Diagnostics.DebuggerHidden]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<byte>)(this)).GetEnumerator();
        }
    }
}

/// <summary>
/// Size 4 matches the two 16-bit fields that Read and Write handle.
/// </summary>
[LayoutAttribute(Size = 4)]
internal sealed class ShortPairRecord : StructureBase {
    private short firstValue;
    private short secondValue;

    public ShortPairRecord() :
            base() {
    }

    public short GetFirstValue() {
        return this.firstValue;
    }

    public void SetFirstValue(short a) {
        this.firstValue = a;
    }

    public short GetSecondValue() {
        return this.secondValue;
    }

    public void SetSecondValue(short a) {
        this.secondValue = a;
    }

    /// <summary>
    /// BinaryReader reads each Int16 little-endian. Read and Write must keep the same field order,
    /// first then second, for a written record to read back intact.
    /// </summary>
    public override void Read(System.IO.BinaryReader a) {
        this.SetFirstValue(a.ReadInt16());
        this.SetSecondValue(a.ReadInt16());
    }

    public override void Write(System.IO.BinaryWriter a) {
        a.Write(this.GetFirstValue());
        a.Write(this.GetSecondValue());
    }

    /// <summary>
    /// Appends the base description, then one labelled line for each field.
    /// </summary>
    public override void Describe(System.Text.StringBuilder a) {
        base.Describe(a);
        a.AppendLine(ResourceStrings.ResolveString(1898319496) + this.GetFirstValue().ToString());
        a.AppendLine(ResourceStrings.ResolveString(1898319491) + this.GetSecondValue().ToString());
    }
}

internal sealed class TiffFormatDetector : IBlockDecoder {
    public TiffFormatDetector() :
            base() {
    }

    /// <summary>
    /// At least this many bytes must be passed to DecodeBlock, or IsTiffHeader rejects the input
    /// outright.
    /// </summary>
    public int HeaderLength {
        get {
            return 8;
        }
    }

    /// <summary>
    /// Returns the shared descriptor from GetInstance when the header matches, otherwise null, so
    /// callers can probe several detectors in turn.
    /// </summary>
    public INamedResource DecodeBlock(System.ReadOnlySpan<byte> a) {
        if (this.IsTiffHeader(a)) {
            return StandardFilterDescriptor.GetInstance();
        }
        return null;
    }

    private bool IsTiffHeader(System.ReadOnlySpan<byte> a) {
        if (a.Length >= this.HeaderLength) {
            // The two outer branches test the same 16-bit values in opposite byte orders: 42 as
            // 42,0 or 0,42. 43 is also accepted, but only when bytes 4–7 hold the value 8 in that
            // same byte order.
            if (a[0] == 73 && a[1] == 73) {
                if (a[2] == 42 && a[3] == 0) {
                    return true;
                } else if ((a[2] == 43 && a[3] == 0) && (a[4] == 8 && a[5] == 0 && a[6] == 0 && a[7] == 0)) {
                    return true;
                }
            } else if (a[0] == 77 && a[1] == 77) {
                if (a[2] == 0 && a[3] == 42) {
                    return true;
                } else if ((a[2] == 0 && a[3] == 43) && (a[4] == 0 && a[5] == 8 && a[6] == 0 && a[7] == 0)) {
                    return true;
                }
            }
        }
        return false;
    }
}

internal static class ImageExtensions3 {
    /// <summary>
    /// Converts the bounds into a ConversionContext built from the four BoundsF accessors akwl,
    /// akwn, akwp and akwr, in that order, and adds the fill through the clip region b.
    /// </summary>
    public static IGraphicsBuilder ApplyFilter(this IGraphicsBuilder a, ClipRegion b, Equatable c, BoundsF d, DrawOptions e) {
        return FillExtensions.AddFill(a, b, c, new ConversionContext(d.akwl(), d.akwn(), d.akwp(), d.akwr()), e);
    }

    /// <summary>
    /// Same conversion as above, but the fill is added without a clip region.
    /// </summary>
    public static IGraphicsBuilder ApplyFilter(this IGraphicsBuilder a, Equatable b, BoundsF c, DrawOptions d) {
        return FillExtensions.AddFill(a, b, new ConversionContext(c.akwl(), c.akwn(), c.akwp(), c.akwr()), d);
    }

    /// <summary>
    /// Wraps the Brush2 in a BrushWrapper and forwards to the clipped overload above.
    /// </summary>
    public static IGraphicsBuilder ApplyFilter(this IGraphicsBuilder a, ClipRegion b, Brush2 c, BoundsF d, DrawOptions e) {
        return ImageExtensions3.ApplyFilter(a, b, new BrushWrapper(c), d, e);
    }

    /// <summary>
    /// Wraps the Brush2 in a BrushWrapper and forwards to the unclipped overload above.
    /// </summary>
    public static IGraphicsBuilder ApplyFilter(this IGraphicsBuilder a, Brush2 b, BoundsF c, DrawOptions d) {
        return ImageExtensions3.ApplyFilter(a, new BrushWrapper(b), c, d);
    }
}

internal sealed class ShortOrLongList : ArrayValue<NumericWrapper> {
    public ShortOrLongList(UShortValue<NumericWrapper[]> a) :
            base(a) {
    }

    private ShortOrLongList(ShortOrLongList a) :
            base(a) {
    }

    /// <summary>
    /// Reports Long as soon as any element exceeds 65535; for example, {10, 70000} gives Long. A
    /// null or empty value, or one whose elements all fit in 16 bits, reports Short.
    /// </summary>
    public override TiffFieldType2 DataType {
        get {
            if (this.GetValue() != null) {
                foreach (NumericWrapper item in this.GetValue()) {
                    if (item > (NumericWrapper)(ushort)65535) {
                        return TiffFieldType2.Long;
                    }
                }
            }
            return TiffFieldType2.Short;
        }
    }

    /// <summary>
    /// The base class gets the first chance at the value. Only if it refuses are scalars and arrays
    /// of int, uint, short and ushort converted here; any other type returns false.
    /// </summary>
    public override bool TrySetValue(object a) {
        if ((base.TrySetValue(a) == true)) {
            return true;
        }
        int[] c;
        short[] g;
        if (a is int) {
            return this.SetSingle((NumericWrapper)(int)a);
        } else if (a is uint) {
            return this.SetSingle((NumericWrapper)(uint)a);
        } else if (a is short) {
            // A short is widened through int, so negative values keep their sign instead of
            // wrapping into the unsigned range.
            return this.SetSingle((NumericWrapper)(int)(short)a);
        } else if (a is ushort) {
            return this.SetSingle((NumericWrapper)(ushort)a);
        } else if ((c = a as int[]) != null) {
            if (a.GetType() == typeof(uint[])) {
                return this.SetArray((uint[])a);
            } else {
                return this.SetArray(c);
            }
        } else if ((g = a as short[]) != null) {
            if (a.GetType() == typeof(ushort[])) {
                return this.SetArray((ushort[])a);
            } else {
                return this.SetArray(g);
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// Cloning goes through the private copy constructor, which passes the source list to the base
    /// copy constructor.
    /// </summary>
    public override Cloneable Clone() {
        return new ShortOrLongList(this);
    }

    /// <summary>
    /// Stores the scalar as a one-element array, so DataType and the other array-based members
    /// treat it like any other list.
    /// </summary>
    private bool SetSingle(NumericWrapper a) {
        this.SetValue(new[] { a });
        return true;
    }

    /// <summary>
    /// Each SetArray overload copies the input into a new NumericWrapper array, so later changes to
    /// the caller's array do not affect the stored value. Each overload always returns true.
    /// </summary>
    private bool SetArray(int[] a) {
        NumericWrapper[] b = new NumericWrapper[a.Length];
        for (int i = 0, n = b.Length; i < n; i++) {
            b[i] = (NumericWrapper)a[i];
        }
        this.SetValue(b);
        return true;
    }

    private bool SetArray(uint[] a) {
        NumericWrapper[] b = new NumericWrapper[a.Length];
        for (int i = 0, n = b.Length; i < n; i++) {
            b[i] = (NumericWrapper)a[i];
        }
        this.SetValue(b);
        return true;
    }

    private bool SetArray(short[] a) {
        NumericWrapper[] b = new NumericWrapper[a.Length];
        for (int i = 0, n = b.Length; i < n; i++) {
            b[i] = (NumericWrapper)(int)a[i];
        }
        this.SetValue(b);
        return true;
    }

    private bool SetArray(ushort[] a) {
        NumericWrapper[] b = new NumericWrapper[a.Length];
        for (int i = 0, n = b.Length; i < n; i++) {
            b[i] = (NumericWrapper)a[i];
        }
        this.SetValue(b);
        return true;
    }
}
