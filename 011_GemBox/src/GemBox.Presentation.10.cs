/*
 * Reorders bytes within four-byte groups, routes reads and writes of typed values to a per-type
 * serializer, and keeps a numeric sample list for a shading-style dictionary that is loaded on
 * demand and written back only when changed. SampledFunction3 is the core: it checks entry widths
 * against fixed allowed sets, derives widths and an encode array from the data when saving, and
 * turns each value into a fixed-width integer through SampleBuffer, or through BitSampleBuffer
 * when a width is not a multiple of eight. The version counter goes up on every real sample
 * change, and WriteData copies it into savedVersion, which is what IsDirty compares. An XML writer
 * base and a seed reader that builds a randomizer from values read in a fixed order complete the
 * file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Immutable permutation of byte positions inside each four-byte group, built from four offsets.
/// </summary>
internal readonly struct ChannelOrder : IShuffleSource, IBlockCipher {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly byte byteA;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly byte byteB;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly byte byteC;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly byte byteD;
    /// <summary>
    /// Computed once in the constructor from the four offsets through ByteOps.gvf.bjui and returned
    /// unchanged by GetBlockSize.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] readonly byte byteIndex;

    public ChannelOrder(byte a, byte b, byte c, byte d) {
        byteA = a;
        byteB = b;
        byteC = c;
        byteD = d;
        // The derived value is fixed at construction because the struct is readonly, so it always
        // matches the offsets it came from.
        byteIndex = ByteOps.gvf.bjui(a, b, c, d);
    }

    /// <summary>
    /// Returns the value derived in the constructor, not a count of stored bytes.
    /// </summary>
    [SpecialName] public byte GetBlockSize() => byteIndex;

    /// <summary>
    /// Writes each output group from the matching input group, taking bytes in the order D, C, B,
    /// A. There are no bounds checks, so reads stay inside a group only when every offset is below
    /// 4 and the source length is a multiple of 4; the destination must be at least as long as the
    /// source.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> a, Span<byte> b) {
        int i;
        ref byte refSrc = ref MemoryMarshal.GetReference(a);
        ref byte refDst = ref MemoryMarshal.GetReference(b);
        int A = byteA, B = byteB, C = byteC, D = byteD;

        // With A=0, B=1, C=2, D=3, the group 10 20 30 40 becomes 40 30 20 10, which reverses each
        // group; other offsets give other permutations.
        for (i = 0; i < a.Length; i += 4) {
            Unsafe.Add(ref refDst, i) = Unsafe.Add(ref refSrc, D + i);
            Unsafe.Add(ref refDst, i + 1) = Unsafe.Add(ref refSrc, C + i);
            Unsafe.Add(ref refDst, i + 2) = Unsafe.Add(ref refSrc, B + i);
            Unsafe.Add(ref refDst, i + 3) = Unsafe.Add(ref refSrc, A + i);
        }
    }
}

/// <summary>
/// Sends reading and writing of any T to the static serializer instance that
/// ValueSerializerBase&lt;T&gt; keeps in tcg, so one per-type object handles each value type.
/// </summary>
internal static class Dispatch {
    /// <summary>
    /// The flag b is passed through unchanged; its meaning belongs to the serializer.
    /// </summary>
    public static T ReadValue<T>(hne a, bool b) => ValueSerializerBase<T>.tcg.__n3a841a13b97c7f86779a7b97(a, b);
    public static void WriteValue<T>(XmlWriter2 a, T b) => ValueSerializerBase<T>.tcg.__n14a19f4b1fbccbf4ccfbde58(a, b);
}

internal abstract partial class SampledFunction3 : PdfAnnotation, IEnumerable {
    /// <summary>
    /// Dictionary keys for the widths, the encode array and the optional sub-function entry, each
    /// with the object type and the required or optional flag used when they are read or written.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly VersionedName BitsPerSampleKey = new VersionedName(StringTable.bvwc(-1061100205), PdfObjectType.Number, 197, PdfVersion.PDF_1_0, ReferenceFlags.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly VersionedName SizeKey = new VersionedName(StringTable.bvwc(-1061099845), PdfObjectType.Number, 197, PdfVersion.PDF_1_0, ReferenceFlags.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly VersionedName OrderKey = new VersionedName(StringTable.bvwc(-1061099902), PdfObjectType.Number, 197, PdfVersion.PDF_1_0, ReferenceFlags.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly VersionedName EncodeKey = new VersionedName(StringTable.bvwc(-1061099796), PdfObjectType.Array, 197, PdfVersion.PDF_1_0, ReferenceFlags.Required);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly VersionedName FunctionKey = new VersionedName(StringTable.bvwc(-1061097804), PdfObjectType.Function, 198, PdfVersion.PDF_1_0, ReferenceFlags.Optional);

    /// <summary>
    /// Widths accepted by the setters, by SampleBuffer.Create and by SelectBits; SelectBits walks
    /// each array in order and stops at the first width that is precise enough, so the order
    /// matters.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly int[] AllowedBitsPerSample = new[] { 1, 2, 4, 8, 12, 16, 24, 32 };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly int[] AllowedSizes = new[] { 1, 2, 4, 8, 12, 16 };
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] static readonly int[] AllowedOrders = new[] { 2, 4, 8 };

    /// <summary>
    /// Decoded values in stream order. Null means they have not been read yet, and LoadSamples or
    /// EnsureLoaded fills it from the stream.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] ByteBuffer4<double> samples;
    /// <summary>
    /// version counts real changes and savedVersion holds its value at the last WriteData; a
    /// difference between them is what IsDirty reports and what makes Save rewrite the stream.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] int savedVersion;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] int version;

    /// <summary>
    /// Casts the stored entry to PdfInteger, so the entry must already exist with an integer value.
    /// </summary>
    public int GetBitsPerSample() => ((PdfInteger)axjy.biky(BitsPerSampleKey)).bqgd();

    private protected void SetBitsPerSample(int a) {
        // Loads the samples before the width changes, because decoding the old stream relies on
        // the widths it was written with.
        EnsureLoaded();

        PdfDictionary stream = axjy;
        VersionedName key = BitsPerSampleKey;

        // Only the listed widths pass; for example 3 or 64 throws here and leaves the dictionary
        // as it was.
        if (Array.IndexOf(AllowedBitsPerSample, a) < 0) {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061100205), a, RangeFormatter.bqkt(new object[] { AllowedBitsPerSample }));
        }

        stream.bikz(key, PdfInteger.bqgf(a));
    }

    public int GetSize() => ((PdfInteger)axjy.biky(SizeKey)).bqgd();

    private protected void SetSize(int a) {
        EnsureLoaded();

        PdfDictionary stream = axjy;
        VersionedName key = SizeKey;

        if (Array.IndexOf(AllowedSizes, a) < 0) {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061099845), a, RangeFormatter.bqkt(new object[] { AllowedSizes }));
        }

        stream.bikz(key, PdfInteger.bqgf(a));
    }

    private protected int GetOrder() => ((PdfInteger)axjy.biky(OrderKey)).bqgd();

    private protected void SetOrder(int a) {
        EnsureLoaded();

        PdfDictionary stream = axjy;
        VersionedName key = OrderKey;

        if (Array.IndexOf(AllowedOrders, a) < 0) {
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061099807), a, RangeFormatter.bqkt(new object[] { AllowedOrders }));
        }

        stream.bikz(key, PdfInteger.bqgf(a));
    }

    /// <summary>
    /// Replaces the encode array after checking that it holds one entry per coordinate and per
    /// output, two for the coordinates plus GetOutputCount.
    /// </summary>
    public void SetEncode(PointList a) {
        Guard2.NotNull(a, StringTable.bvwc(-1060739002));

        // With no sub-functions and a color space of three components, the array must hold 5
        // entries; with sub-functions it must hold 3.
        int expectedCount = 2 + GetOutputCount();

        if (a.Count != expectedCount) {
            throw new ArgumentException(RangeFormatter.bqkx(expectedCount), StringTable.bvwc(-1061099796));
        }

        // The count check runs before the samples are loaded, so a wrong array throws without
        // reading the stream.
        EnsureLoaded();
        // Stores an editable copy of the list's storage, as returned by GetEditableVersion(false),
        // rather than the PointList itself.
        axjy.bikz(EncodeKey, a!.storage.GetEditableVersion(false));
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IList<Colorant> SubFunctions {
        get => axko(FunctionKey);

        // Once samples exist, the setter cannot switch between the sub-function form and the color
        // form, because stored samples would no longer match the output count. Assigning null when
        // there are no sub-functions does nothing, and otherwise removes them. An empty list
        // throws ArgumentNullException.
        set {
            // r3 records whether sub-functions exist before this assignment changes anything.
            bool r3 = HasRange();

            if (value == null) {
                if (r3) {
                    if (LoadSamples().Count > 0) {
                        throw new InvalidOperationException(StringTable.bvwc(-1061099832));
                    }
                } else {
                    return;
                }
            } else if (!r3 && LoadSamples().Count > 0) {
                throw new InvalidOperationException(StringTable.bvwc(-1061099832));
            }

            SetFunctions(FunctionKey, value == null || value.Count > 0 ? value : throw new ArgumentNullException(StringTable.bvwc(-1061100017)), 1);

            // When an encode array already exists, its first two entries, the coordinate ranges,
            // are kept and the remaining entries are rebuilt for the new form, so the array length
            // keeps matching GetOutputCount.
            if (axjy.ContainsKey(EncodeKey.GetName())) {
                PointList old = afde();
                SetEncode(BuildEncodeArray(old[0], old[1], value, GetColorSpace()));
            }
        }
    }

    /// <summary>
    /// The presence of the sub-function key alone decides which form is in use; its value is not
    /// inspected.
    /// </summary>
    internal bool HasRange() => axjy.ContainsKey(FunctionKey.GetName());

    /// <summary>
    /// Sub-function form stores one value per point, which the sub-functions map to color; color
    /// form stores one value per color component.
    /// </summary>
    internal int GetOutputCount() => HasRange() ? 1 : GetColorSpace().GetComponentCount();

    /// <summary>
    /// Returns -1 rather than 0 while nothing is loaded, so callers can tell unloaded from empty.
    /// </summary>
    private protected int GetSampleCount() => samples == null ? -1 : samples.Count;

    /// <summary>
    /// Reads and decodes the stream on the first call only; later calls return the cached list even
    /// if the stream has since changed.
    /// </summary>
    private ByteBuffer4<double> LoadSamples() {
        if (samples == null) {
            using System.IO.Stream stream = axjy.bikd().OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default);
            samples = ReadSamples(stream);
        }

        return samples;
    }

    /// <summary>
    /// Goes through LoadSamples first so existing values are kept, then passes a to bnsz and counts
    /// the result as a change for IsDirty.
    /// </summary>
    private protected ByteBuffer4<double> ExtendSamples(int a) {
        ByteBuffer4<double> pdfFunctionParameterValues = LoadSamples();
        pdfFunctionParameterValues.bnsz(a);
        version++;
        return pdfFunctionParameterValues;
    }

    /// <summary>
    /// Takes samples as already loaded; it does not trigger loading itself.
    /// </summary>
    private protected CharBuffer<double> GetSampleSpan(int a, int b) =>
        new CharBuffer<double>(samples!, a, b);

    internal double GetSample(int a) => samples[a];

    /// <summary>
    /// Turns sample a into an integer in 0..c through the value-to-integer mapping b. Values a
    /// little outside the range are clamped to the nearest end, values further out throw, and d
    /// identifies the component in the error message.
    /// </summary>
    private protected uint EncodeSample(int a, in LinearMapping b, uint c, int d) {
        double v = GetSample(a);
        double k = b!.Map(v);

        // The tolerance of 1e-4 is in sample units, so a value just under the lower bound still
        // encodes as 0.
        if (k < 0) {
            if (v >= b!.GetFromMin() - 9.999999747378752e-05) {
                return 0;
            }

            throw new InvalidOperationException(MessageFormatter.FormatFlagged(d, true, v));
        }

        if (k > c) {
            if (v <= b!.GetFromMax() + 9.999999747378752e-05) {
                return c;
            }

            throw new InvalidOperationException(MessageFormatter.FormatFlagged(d, false, v));
        }

        // Rounds to the nearest integer by adding 0.5 and truncating; k is not negative at this
        // point, so 3.4 gives 3 and 3.6 gives 4.
        return (uint)(k + 0.5);
    }

    /// <summary>
    /// Writes through a reference to the stored slot and counts a change only when the value really
    /// differs, so writing the same value does not mark the data dirty.
    /// </summary>
    private void SetSample(int a, double b) {
        ref double d = ref samples!.bnsy(a);
        if (b != d) { d = b; version++; }
    }

    internal EdgeFlag GetEnumSample(int a) => (EdgeFlag)(int)samples[a];
    internal Point4 GetSamplePair(int a) => new Point4(samples[a], samples[a + 1]);

    /// <summary>
    /// Compares and counts each half separately, so changing both halves adds 2 to version and
    /// changing one adds 1.
    /// </summary>
    internal void SetSamplePair(int a, Point4 b) {
        ref double w = ref samples!.bnsy(a);
        if (b.bslh() != w) { w = b.bslh(); version++; }
        ref double h = ref samples.bnsy(a + 1);
        if (b.bsli() != h) { h = b.bsli(); version++; }
    }

    internal bool HasSample(int a) => !double.IsNaN(samples[a]);
    /// <summary>
    /// Writes both halves without touching version, so this change alone does not make IsDirty true
    /// or make Save rewrite the stream.
    /// </summary>
    internal void SetSamplePairRaw(int a, Point4 b) { samples[a] = b.bslh(); samples[a + 1] = b.bsli(); }

    /// <summary>
    /// Wraps the values starting at a, one per component of the current color space, into a color
    /// without copying them out of samples.
    /// </summary>
    internal ColorSpecification2 GetSamplesView(int a) {
        ColorSpace? e = GetColorSpace();
        return new ColorSpecification2(e, Color3.ambg(new CharBuffer<double>(samples!, a, e.GetComponentCount()), null, false));
    }

    /// <summary>
    /// Allowed only in color form. The color must use the very same color space instance, and its
    /// components are written one at a time through SetSample, so only changed values count as
    /// changes.
    /// </summary>
    internal void SetSamplesFrom(int a, ColorSpecification2 b) {
        if (HasRange()) {
            throw new InvalidOperationException(StringTable.bvwc(-1061097492));
        }

        ColorSpace? e = GetColorSpace();

        if (b!.mkj() != GetColorSpace()) {
            throw new ArgumentException(StringTable.bvwc(-1061101131), StringTable.bvwc(-1061100030));
        }

        for (int i = 0, c = e.GetComponentCount(); i < c; i++) {
            SetSample(a + i, b[i]);
        }
    }

    /// <summary>
    /// In color form there is no single stored value per point, so NaN is returned instead of
    /// reading samples.
    /// </summary>
    internal double GetSampleOrNaN(int a) => HasRange() ? samples![a] : double.NaN;

    /// <summary>
    /// Allowed only in sub-function form, where each point holds one value.
    /// </summary>
    internal void SetSampleChecked(int a, double b) {
        if (!HasRange()) {
            throw new InvalidOperationException(StringTable.bvwc(-1061101438));
        }

        SetSample(a, b);
    }

    /// <summary>
    /// Same lazy load as LoadSamples without returning the list; the setters call it so the old
    /// stream is decoded before widths or encode ranges change.
    /// </summary>
    private protected void EnsureLoaded() {
        if (samples == null) {
            using System.IO.Stream stream = axjy.bikd().OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default);
            samples = ReadSamples(stream);
        }
    }

    /// <summary>
    /// With a set, the widths, the order entry and the encode array are first recomputed from the
    /// current data, with b asking for byte-aligned widths and order 8. The stream is then
    /// rewritten if that happened or if the samples changed since the last write.
    /// </summary>
    private protected void Save(bool a, bool b) {
        if (a) {
            // Widths and encode ranges are derived from the actual coordinate and value spread;
            // see ComputeRanges and SelectBits.
            ComputeRanges(GetOutputCount(), EnumerateCoordinates(), EnumerateDomains(), b, out int d, out int e, out PointList f);
            SetBitsPerSample(d);
            SetSize(e);
            // The lattice mesh type gets no order entry, so its dictionary is left without one
            // here.
            if (__nca10e6fda3b942f788037f5c() != ShadingType.LatticeTriangleMesh) {
                SetOrder(b ? 8 : 2);
            }
            SetEncode(f);
        }

        // WriteData runs first so the final byte length is known before filters are chosen.
        if (a || version != savedVersion) {
            using System.IO.MemoryStream memoryStream = new();
            WriteData(memoryStream);

            var savedValues = samples;

            PdfStream dataStream = axjy.bikd();

            // Data of at most 256 bytes is stored with no filters; larger data gets FlateDecode
            // only when no filter is set, so an existing filter list is kept.
            if (memoryStream.Length <= 256) {
                dataStream.GetPrimaryAccessor().Clear();
            } else if (dataStream.GetPrimaryAccessor().Count == 0) {
                dataStream.GetPrimaryAccessor().akfu(FilterName.FlateDecode);
            }

            // Rewinds the buffer before copying, because WriteData left the position at the end.
            memoryStream.Position = 0;
            using (System.IO.Stream writeTarget = dataStream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default))
                memoryStream.CopyTo(writeTarget);

            dataStream.SetDecodedLength(null);
            
            // Puts back the sample list held before the stream was rewritten, so the in-memory
            // values stay attached even if the write clears them through ResetData.
            samples = savedValues;
        }
    }

    /// <summary>
    /// True whenever samples changed after the last WriteData, including changes made by
    /// ExtendSamples.
    /// </summary>
    [SpecialName] private protected sealed override bool IsDirty() => version != savedVersion;

    /// <summary>
    /// Marks the current version as saved only after the samples have been serialized.
    /// </summary>
    private protected sealed override void WriteData(System.IO.Stream a) {
        WriteSamples(a);
        savedVersion = version;
    }

    /// <summary>
    /// Drops the cached samples so the next access decodes the stream again, and discards the count
    /// of unsaved changes.
    /// </summary>
    private protected sealed override void ResetData() {
        samples = null;
        version = savedVersion;
    }

    /// <summary>
    /// Builds a default encode array: the two coordinate ranges a and b, then either one range that
    /// covers all sub-functions or one default range per color component.
    /// </summary>
    private protected static PointList BuildEncodeArray(BlendMode3 a, BlendMode3 b, IList<Colorant> c, ColorSpace? d) {
        if (c != null) {
            var functionDomain = new PointList(3);
            functionDomain.Add(a);
            functionDomain.Add(b);
            // Takes the largest klk and the smallest kll of the first bigt entry over all
            // sub-functions, so the single range is shared by every one of them.
            functionDomain.Add(new BlendMode3(c.Max(static j => j.bigt()[0].klk()), c.Min(static j => j.bigt()[0].kll())));
            return functionDomain;
        } else {
            // Used when c is null, so d must be set on this branch.
            DecodeRange[] colorComponents = d.GetDefaultRanges();

            var functionDomain = new PointList(2 + colorComponents.Length) {
                a,
                b
            };

            for (int i = 0; i < colorComponents.Length; i++) {
                DecodeRange cc = colorComponents[i];
                functionDomain.Add(new BlendMode3(cc.bmey, cc.bmez));
            }

            return functionDomain;
        }
    }

    /// <summary>
    /// Mappings from raw integers to values: the first two use 0..b (the coordinate maximum), the
    /// rest use 0..c (the component maximum). With 8-bit coordinates, b is 255 and raw 255 maps to
    /// the top of the first range.
    /// </summary>
    private protected static LinearMapping[] CreateSampleNodesStart(PointList a, uint b, uint c) {
        BlendMode3 min = new BlendMode3(0, b), max = new BlendMode3(0, c);
        LinearMapping[] space = new LinearMapping[a.Count];

        space[0] = new LinearMapping(min, a[0]);
        space[1] = new LinearMapping(min, a[1]);

        for (int i = 2; i < space.Length; i++) {
            space[i] = new LinearMapping(max, a[i]);
        }

        return space;
    }

    /// <summary>
    /// Reverse of CreateSampleNodesStart, from values to raw integers, used by EncodeSample. For
    /// the range 0..100 at 8 bits, the value 50 maps to 127.5 and rounds to 128.
    /// </summary>
    private protected static LinearMapping[] CreateSampleNodesEnd(PointList a, uint b, uint c) {
        BlendMode3 min = new BlendMode3(0, b), max = new BlendMode3(0, c);
        LinearMapping[] detect = new LinearMapping[a.Count];

        detect[0] = new LinearMapping(a[0], min);
        detect[1] = new LinearMapping(a[1], min);

        for (int i = 2; i < detect.Length; i++) {
            detect[i] = new LinearMapping(a[i], max);
        }

        return detect;
    }

    /// <summary>
    /// Collects every coordinate pair and every value tuple, then sorts each dimension in turn to
    /// find its range and smallest relative step. From these it chooses the coordinate width e, the
    /// component width f and the encode array g: two coordinate ranges followed by a value ranges.
    /// </summary>
    private protected static void ComputeRanges(int a, IEnumerator<CharBuffer<double>> b, IEnumerator<CharBuffer<double>> c,
        bool d, out int e, out int f, out PointList g) {
        var functionRange = new List<CharBuffer<double>>();
        while (b.MoveNext()) {
            functionRange.Add(b.Current);
        }
        var m = new List<CharBuffer<double>>();
        while (c.MoveNext()) {
            m.Add(c.Current);
        }
        // Entries are added in the order x, y, then each output, matching the layout that
        // SetEncode checks.
        g = new PointList(2 + a);
        var comparer = new IndexComparer();

        comparer.SetIndex(0);
        functionRange.Sort(comparer);
        FindRange(functionRange, 0, out double num, out double num2, out double num4);
        g.AddPoint(num, num2);
        double num3 = num2 - num;

        comparer.SetIndex(1);
        functionRange.Sort(comparer);
        FindRange(functionRange, 1, out num, out num2, out double num5);
        g.AddPoint(num, num2);

        // Keeps the finer of the two smallest relative steps and the larger of the two spans, so
        // one coordinate width serves both axes.
        if (num5 > 0.0 && num5 < num4)
            num4 = num5;

        if ((num5 = num2 - num) > num3)
            num3 = num5;

        // Coordinates aim at a precision of 0.0005 units over the largest span; a span of 2 gives
        // 0.00025 relative.
        e = SelectBits(AllowedBitsPerSample, (num4 != 0.0) ? num4 : 1.0, 0.0005 / ((num3 > 0.0) ? num3 : 1.0), d);
        num4 = double.MaxValue;
        num3 = double.MinValue;

        // Reuses the comparer to sort the value tuples once per output component, collecting a
        // range for each.
        for (int i = 0; i < a; i++) {
            comparer.SetIndex(i);
            m.Sort(comparer);
            FindRange(m, i, out num, out num2, out num5);
            g.AddPoint(num, num2);

            if (num5 > 0.0 && num5 < num4)
                num4 = num5;

            if ((num5 = num2 - num) > num3)
                num3 = num5;
        }

        // Components aim at a precision of 1/255 of the largest span, which is the step of an
        // 8-bit value across that span.
        f = SelectBits(AllowedSizes, (num4 != double.MaxValue) ? num4 : 1.0, 0.0039215686274509803 / ((num3 > 0.0) ? num3 : 1.0), d);
    }

    /// <summary>
    /// Expects a non-empty list already sorted on component b. It returns the minimum, the maximum
    /// and the smallest gap above 1e-4 divided by the span; all values equal give a step of 0. For
    /// 0, 0.25 and 1 the gaps are 0.25 and 0.75, so e is 0.25.
    /// </summary>
    private static void FindRange(List<CharBuffer<double>> a, int b, out double c, out double d, out double e) {
        c = a[0][b];
        d = a[^1][b];

        if (c == d) {
            e = 0.0;
        } else {
            e = double.MaxValue;

            for (int i = 1; i < a.Count; i++) {
                double num = a[i][b] - a[i - 1][b];

                if (num > 9.9999997473787516E-05 && num < e) {
                    e = num;
                }

            }

            // If no gap exceeds 1e-4 but the ends differ, e stays double.MaxValue divided by the
            // span, so the step test in SelectBits passes for any width.
            e /= d - c;
        }
    }

    /// <summary>
    /// Returns 1 when the relative step b is exactly 1; otherwise returns the first allowed width
    /// whose unit step is small enough, or the last width if none is. With d set, the result is
    /// rounded up to whole bytes.
    /// </summary>
    private static int SelectBits(int[] a, double b, double c, bool d) {
        int num = 0;

        if (b == 1.0) {
            num = 1;
        } else {
            for (int i = 0; i < a.Length; i++) {
                num = a[i];
                double num2 = 1.0 / (double)MaxSampleValue(num);

                // For b=0.25 and c=0.0005: width 4 has a step of 1/15, which meets 3× but not
                // 0.5×; width 8 also fails the precision test; width 12 (step 1/4095) passes both,
                // so 12 is chosen.
                if (b >= 3.0 * num2 && c >= 0.5 * num2)
                    break;
            }
        }

        // ByteCount rounds up, so 12 becomes 2 bytes and then 16 bits, and 1 becomes 8.
        return d ? ByteCount(num) * 8 : num;
    }

    /// <summary>
    /// Uses a 64-bit shift so that 32 gives 4294967295 instead of overflowing; 8 gives 255.
    /// </summary>
    private protected static uint MaxSampleValue(int a) => (uint)((1L << a) - 1L);
    private protected static int ByteCount(int a) => (a + 7) >> 3;

    /// <summary>
    /// Converts each element with either the combined sub-function operation or the color space,
    /// depending on the form, skips null results and combines the rest.
    /// </summary>
    private protected Brush5 ToMeshStream<TMeshElement>(IEnumerable<TMeshElement> a, object b) where TMeshElement : hwv {
        bool bHasFunction = HasRange();
        VectorOperation? e = bHasFunction ? Functions2.uel(SubFunctions) : null;
        ColorSpace? f = bHasFunction ? null : GetColorSpace();

        var elements = new List<CurveBase>();
        foreach (TMeshElement tshadingElement in a) {
            CurveBase tmeshElement = tshadingElement.__n40b39e58b88bca0ed22d1df5(bHasFunction, e, f, b);

            if (tmeshElement != null) {
                elements.Add(tmeshElement);
            }
        }

        return CurveBase.aakf(elements);
    }

    #region sealed class IndexComparer

    /// <summary>
    /// The index is mutable so ComputeRanges can reuse one instance to sort by x, then y, then each
    /// output component.
    /// </summary>
    sealed class IndexComparer : IComparer<CharBuffer<double>> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] int index;

        public int GetIndex() => index;
        public void SetIndex(int a) => index = a;

        public int Compare(CharBuffer<double> a, CharBuffer<double> b) =>
            a[GetIndex()].CompareTo(b[GetIndex()]);
    }

    #endregion

    #region private protected class SampleBuffer

    /// <summary>
    /// Byte-aligned codec over a fixed buffer: a whole block is read or written at once, and values
    /// are taken from or put into the buffer at position in big-endian order.
    /// </summary>
    private protected class SampleBuffer {
        protected readonly byte[] buffer;
        protected int position;

        protected SampleBuffer(int a) {
            buffer = new byte[a];
        }

        /// <summary>
        /// Checks the three widths against the allowed sets and picks the bit-packing subclass when
        /// any of them is not a multiple of 8; a is the buffer size in bytes.
        /// </summary>
        public static SampleBuffer Create(int a, int b, int c, int d) {
            if (Array.IndexOf(SampledFunction3.AllowedBitsPerSample, b) < 0) {
                throw new InvalidOperationException(StringTable.bvwc(-1061100205) + RangeFormatter.bqkt(new object[] { SampledFunction3.AllowedBitsPerSample }).Substring(8));
            }

            if (Array.IndexOf(SampledFunction3.AllowedSizes, c) < 0) {
                throw new InvalidOperationException(StringTable.bvwc(-1061099845) + RangeFormatter.bqkt(new object[] { SampledFunction3.AllowedSizes }).Substring(8));
            }

            if (Array.IndexOf(SampledFunction3.AllowedOrders, d) < 0) {
                throw new InvalidOperationException(StringTable.bvwc(-1061099902) +  RangeFormatter.bqkt(new object[] { SampledFunction3.AllowedOrders }).Substring(8));
            }

            // For example widths 16, 8 and 8 use this class, while 12, 8 and 8 need
            // BitSampleBuffer.
            return b % 8 != 0 || c % 8 != 0 || d % 8 != 0
                ? new BitSampleBuffer(a)
                : new SampleBuffer(a);
        }

        /// <summary>
        /// Fills the buffer from its start, then resets position so the next value is taken from
        /// the first byte; returns the count reported by BinaryIO.bijg.
        /// </summary>
        public virtual int ReadBlock(System.IO.Stream a, int b) {
            int num = BinaryIO.bijg(a, buffer, 0, b);
            position = 0;
            return num;
        }

        /// <summary>
        /// Reads into the buffer at offset c and leaves position unchanged.
        /// </summary>
        public int ReadBlockAt(System.IO.Stream a, int b, int c) => BinaryIO.bijg(a, buffer, c, b);

        /// <summary>
        /// Writes the first b bytes of the buffer and starts the next block at byte 0.
        /// </summary>
        public virtual void WriteBlock(System.IO.Stream a, int b) {
            a.Write(buffer, 0, b);
            position = 0;
        }

        /// <summary>
        /// Reads the next a bits as a big-endian integer; bytes 0x12 0x34 at 16 bits give 0x1234.
        /// </summary>
        protected virtual uint ReadBits(int a) {
            uint value;

            switch (a) {
                case 8:
                    value = buffer[position++];
                    break;
                case 16:
                    value = (uint)buffer[position + 0] << 8 | buffer[position + 1];
                    position += 2;
                    break;
                case 24:
                    value = (uint)buffer[position + 0] << 16 | (uint)buffer[position + 1] << 8 | buffer[position + 2];
                    position += 3;
                    break;
                case 32:
                    value = (uint)buffer[position + 0] << 24 | (uint)buffer[position + 1] << 16 | (uint)buffer[position + 2] << 8 | buffer[position + 3];
                    position += 4;
                    break;
                // A width this class does not handle yields 0 and leaves position unchanged.
                default:
                    value = 0;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Big-endian counterpart of ReadBits; a width this class does not handle writes nothing
        /// and leaves position unchanged.
        /// </summary>
        protected virtual void WriteBits(uint a, int b) {
            switch (b) {
                case 8:
                    buffer[position++] = (byte)a;
                    break;
                case 16:
                    buffer[position + 0] = (byte)(a >> 8);
                    buffer[position + 1] = (byte)a;
                    position += 2;
                    break;
                case 24:
                    buffer[position + 0] = (byte)(a >> 16);
                    buffer[position + 1] = (byte)(a >> 8);
                    buffer[position + 2] = (byte)a;
                    position += 3;
                    break;
                case 32:
                    buffer[position + 0] = (byte)(a >> 24);
                    buffer[position + 1] = (byte)(a >> 16);
                    buffer[position + 2] = (byte)(a >> 8);
                    buffer[position + 3] = (byte)a;
                    position += 4;
                    break;
            }
        }

        public EdgeFlag ReadSampleCode(int a) => (EdgeFlag)(int)ReadBits(a);

        public void WriteSampleCode(EdgeFlag a, int b) => WriteBits((uint)(int)a, b);

        /// <summary>
        /// Decodes two raw values of width c through the first two raw-to-value mappings and passes
        /// them to bnta in x, y order.
        /// </summary>
        public void ReadEncodedPair(ByteBuffer4<double> a, LinearMapping[] b, int c) {
            a.bnta(b[0].Map(ReadBits(c)));
            a.bnta(b[1].Map(ReadBits(c)));
        }

        /// <summary>
        /// Writes the pair at sample index b; the indices 0 and 1 select the mappings and name the
        /// component in any error raised by EncodeSample.
        /// </summary>
        public void WritePair(SampledFunction3 a, int b, LinearMapping[] c, uint d, int e) {
            WriteBits(a.EncodeSample(b + 0, c[0], d, 0), e);
            WriteBits(a.EncodeSample(b + 1, c[1], d, 1), e);
        }

        /// <summary>
        /// Decodes b further values through the mappings from index 2 onward, which follow the two
        /// coordinate mappings.
        /// </summary>
        public void ReadExtraSamples(ByteBuffer4<double> a, int b, LinearMapping[] c, int d) {
            for (int i = 0; i < b; i++) {
                a.bnta(c[2 + i].Map(ReadBits(d)));
            }
        }

        /// <summary>
        /// Writes c values starting at sample index b, using mapping 2+i for value i so they line
        /// up with the encode array entries after the coordinates.
        /// </summary>
        public void WriteExtraSamples(SampledFunction3 a, int b, int c, LinearMapping[] d, uint e, int f) {
            for (int i = 0; i < c; i++) {
                int j = 2 + i;
                WriteBits(a.EncodeSample(b + i, d[j], e, j), f);
            }
        }
    }

    #endregion

    IEnumerator IEnumerable.GetEnumerator() => GetEnumeratorCore();

    private protected abstract ByteBuffer4<double> ReadSamples(System.IO.Stream a);
    private protected abstract void WriteSamples(System.IO.Stream a);

    private protected abstract IEnumerator GetEnumeratorCore();
    private protected abstract IEnumerator<CharBuffer<double>> EnumerateCoordinates();
    private protected abstract IEnumerator<CharBuffer<double>> EnumerateDomains();

    /// <summary>
    /// Wraps an existing dictionary; samples stay null until first use.
    /// </summary>
    private protected SampledFunction3(PdfDictionary a) : base(a) {
    }

    /// <summary>
    /// Starts with an empty, already loaded sample list, so no stream is read for a new object.
    /// </summary>
    private protected SampledFunction3(ShadingType a, IList<Colorant> b, ColorSpace? c, bool d) : base(a, c) {
        samples = new ByteBuffer4<double>();

        // Set PDF Function parameters.
        if (b != null) {
            SubFunctions = b;
        }

        // Counts the filter change as a modification so the first Save rewrites the stream even if
        // no samples were changed.
        if (d) {
            // Set Flate filter.
            axjy.bikd().GetPrimaryAccessor().akfu(FilterName.FlateDecode);
            version++;
        }
    }

    #region private sealed class BitSampleBuffer

    /// <summary>
    /// Packs values of any allowed width back to back, most significant bit first, across byte
    /// boundaries.
    /// </summary>
    private sealed class BitSampleBuffer : SampleBuffer {
        uint bitBuffer;
        /// <summary>
        /// Index of the highest pending bit in bitBuffer; -1 means no bits are pending, so the
        /// stream is at a byte boundary.
        /// </summary>
        int bitCount = -1;

        public BitSampleBuffer(int a) : base(a) {
        }

        /// <summary>
        /// Discards any pending bits so each block starts at a byte boundary.
        /// </summary>
        public override int ReadBlock(System.IO.Stream a, int b) {
            bitCount = -1;
            return base.ReadBlock(a, b);
        }

        /// <summary>
        /// Pads a partial last byte with zero bits before writing the block. Three pending bits 101
        /// (bitCount 2) are shifted left by 5 and written as 10100000.
        /// </summary>
        public override void WriteBlock(System.IO.Stream a, int b) {
            if (bitCount >= 0)
                base.WriteBits((bitBuffer << (7 - bitCount)) & 0xFF, 8);
            bitCount = -1;
            base.WriteBlock(a, b);
        }

        /// <summary>
        /// Reads whole bytes until at least a bits are pending, that is until bitCount reaches a-1;
        /// older bits shift toward the top of the 32-bit buffer and are masked off when extracted.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void FillBits(int a) {
            while (bitCount < a - 1) {
                bitBuffer = (bitBuffer << 8) | base.ReadBits(8);
                bitCount += 8;
            }
        }

        /// <summary>
        /// Takes the top a pending bits. Reading 4 bits from byte 0xAB gives 0xA and leaves
        /// bitCount at 3, and the next 4-bit read gives 0xB and returns bitCount to -1.
        /// </summary>
        protected override uint ReadBits(int a) {
            switch (a) {
                case 1: {
                        FillBits(1);
                        uint b = (bitBuffer >> (bitCount--)) & 0x1;
                        return b;
                    }
                case 2: {
                        FillBits(2);
                        uint b = (bitBuffer >> (bitCount - 1)) & 0x3;
                        bitCount -= 2;
                        return b;
                    }
                case 4: {
                        FillBits(4);
                        uint b = (bitBuffer >> (bitCount - 3)) & 0xF;
                        bitCount -= 4;
                        return b;
                    }
                case 8: {
                        // At a byte boundary, whole-byte widths go through the base reader, which
                        // returns the same result.
                        if (bitCount == -1)
                            return base.ReadBits(a);

                        FillBits(8);
                        uint b = (bitBuffer >> (bitCount - 7)) & 0xFF;
                        bitCount -= 8;
                        return b;
                    }
                case 12: {
                        FillBits(12);
                        uint b = (bitBuffer >> (bitCount - 11)) & 0xFFF;
                        bitCount -= 12;
                        return b;
                    }
                case 16: {
                        if (bitCount == -1)
                            return base.ReadBits(a);

                        FillBits(16);
                        uint b = (bitBuffer >> (bitCount - 15)) & 0xFFFF;
                        bitCount -= 16;
                        return b;
                    }
                case 24: {
                        if (bitCount == -1)
                            return base.ReadBits(a);

                        FillBits(24);
                        uint b = (bitBuffer >> (bitCount - 23)) & 0xFFFFFF;
                        bitCount -= 24;
                        return b;
                    }
                // Split into two 16-bit halves, because filling 32 bits on top of up to seven
                // pending bits would not fit in the 32-bit buffer.
                case 32: {
                        if (bitCount == -1)
                            return base.ReadBits(a);

                        FillBits(16);
                        uint b = (bitBuffer >> (bitCount - 15)) & 0xFFFF;
                        bitCount -= 16;
                        FillBits(16);
                        uint c = (bitBuffer >> (bitCount - 15)) & 0xFFFF;
                        bitCount -= 16;
                        return (b << 16) | c;
                    }
            }

            return 0;
        }

        /// <summary>
        /// Writes out every complete byte at the top of the pending bits and keeps the rest,
        /// leaving bitCount between -1 and 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        void FlushBits() {
            while (bitCount >= 7) {
                uint a = (bitBuffer >> (bitCount - 7)) & 0xFF;
                base.WriteBits(a, 8);
                bitCount -= 8;
            }
        }

        /// <summary>
        /// Appends the low b bits of a and flushes whole bytes. Writing 4-bit 0xA and then 0xB from
        /// a byte boundary emits the byte 0xAB and returns bitCount to -1.
        /// </summary>
        protected override void WriteBits(uint a, int b) {
            switch (b) {
                case 0x1:
                    bitBuffer = (bitBuffer << 1) | (a & 0x1);
                    bitCount += 1;
                    FlushBits();
                    break;
                case 0x2:
                    bitBuffer = (bitBuffer << 2) | (a & 0x3);
                    bitCount += 2;
                    FlushBits();
                    break;
                case 0x4:
                    bitBuffer = (bitBuffer << 4) | (a & 0xF);
                    bitCount += 4;
                    FlushBits();
                    break;
                case 0x8:
                    if (bitCount == -1) {
                        base.WriteBits(a, b);
                        break;
                    }

                    bitBuffer = (bitBuffer << 8) | (a & 0xFF);
                    bitCount += 8;
                    FlushBits();
                    break;
                case 0xC:
                    bitBuffer = (bitBuffer << 12) | (a & 0xFFF);
                    bitCount += 12;
                    FlushBits();
                    break;
                case 0x10:
                    if (bitCount == -1) {
                        base.WriteBits(a, b);
                        break;
                    }

                    bitBuffer = (bitBuffer << 16) | (a & 0xFFFF);
                    bitCount += 16;
                    FlushBits();
                    break;
                case 0x18:
                    if (bitCount == -1) {
                        base.WriteBits(a, b);
                        break;
                    }

                    bitBuffer = (bitBuffer << 24) | (a & 0xFFFFFF);
                    bitCount += 24;
                    FlushBits();
                    break;
                case 0x20:
                    if (bitCount == -1) {
                        base.WriteBits(a, b);
                        break;
                    }

                    // Written as two 16-bit halves for the same reason as in ReadBits: the buffer
                    // cannot hold 32 new bits on top of pending ones.
                    bitBuffer = (bitBuffer << 16) | (a >> 16);
                    bitCount += 16;
                    FlushBits();
                    bitBuffer = (bitBuffer << 16) | (a & 0xFFFF);
                    bitCount += 16;
                    FlushBits();
                    break;
            }
        }
    }

    #endregion
}

/// <summary>
/// Base for parts stored as XML: the sealed stream method sets up the writer, and subclasses only
/// provide WriteContent.
/// </summary>
internal abstract class XmlContentWriter : hvu {
    internal XmlContentWriter(NodeItem a) : base(a) {
    }

    /// <summary>
    /// The writer is created on the target stream and disposed after WriteContent returns; rkf is
    /// called with the two strings and true before any content.
    /// </summary>
    protected sealed override void __n4566adbcecd4dc6d93a4fb75(System.IO.Stream a) {
        using XmlWriter2 z = XmlWriter2.rkc(a);

        z.rkf(StringTable.bvwc(-1060959210), StringTable.bvwc(-1060959128), true);
        WriteContent(z);
    }

    protected abstract void WriteContent(XmlWriter2 p0);

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are removed unless DEBUG is
    /// defined, so it has no effect in other builds.
    /// </summary>
    [Conditional("DEBUG")]
    protected static void LogDebug(object a) {
    }
}

/// <summary>
/// Reads its values through wgg in a fixed order and builds the randomizer from them. GetRandomizer
/// returns null until Execute has run.
/// </summary>
internal sealed class SeedGenerator : ayg {
    int secondSeed;
    int firstSeed;
    int fourthSeed;
    int thirdSeed;
    int flags;
    BitFieldModule entropyPool = new();
    /// <summary>
    /// Set only by Execute.
    /// </summary>
    InlineImageWriter randomizer;

    public SeedGenerator(DebugSettings a) : base(a) {
    }

    public BitFieldModule GetEntropyPool() => entropyPool;
    public InlineImageWriter GetRandomizer() => randomizer;

    /// <summary>
    /// The reads happen in a fixed order: four 4-short values, one short for the entropy pool, then
    /// a 2-short flags value. Changing that order changes which input goes into which field.
    /// </summary>
    public override void Execute() {
        if (DebugSettings.Enabled) {
            Console.WriteLine(StringTable.bvwc(-1060749691));
        }

        // A new array is made for each read, so one value never reuses the contents of the
        // previous one.
        short[] n = new short[4];
        wgg.abjg(n);
        firstSeed = BitOps.ReadInt32(n);

        n = new short[4];
        wgg.abjg(n);
        secondSeed = BitOps.ReadInt32(n);

        if (DebugSettings.Enabled) {
            Console.WriteLine(StringTable.bvwc(-1060749583) + firstSeed + StringTable.bvwc(-1060723277) + secondSeed);
        }
        
        n = new short[4];
        wgg.abjg(n);
        thirdSeed = BitOps.ReadInt32(n);

        n = new short[4];
        wgg.abjg(n);
        fourthSeed = BitOps.ReadInt32(n);

        if (DebugSettings.Enabled) {
            Console.WriteLine(StringTable.bvwc(-1060749602) + thirdSeed + StringTable.bvwc(-1060723277) + fourthSeed);
        }

        // This short goes only to the entropy pool, whose index for FirstBitKey is later passed to
        // the randomizer.
        short s = wgg.abjg();
        entropyPool.ApplyValue(s);

        if (DebugSettings.Enabled) {
            Console.WriteLine(StringTable.bvwc(-1060749782) + s);
        }
        
        // Only two shorts are read here, to make the 16-bit flags value.
        n = new short[2];
        wgg.abjg(n);
        flags = BitOps.ReadInt16(n);

        if (DebugSettings.Enabled) {
            Console.WriteLine(StringTable.bvwc(-1060749815) + flags);
        }

        int d = entropyPool.GetIndex(BitFieldModule.FirstBitKey);

        int param;

        // A second seed of -1 means the low 15 bits of flags are used instead; flags 0x8005 gives
        // 5.
        if (secondSeed == -1) {
            param = flags & 0x7FFF;
        } else {
            param = secondSeed;
        }
        // The randomizer is built only after every field is read, and bogw then applies the pool
        // index.
        randomizer = new InlineImageWriter(firstSeed, param, wge, wgd, wgf);
        randomizer.bogw(d);
    }

    public int GetSecondSeed() => secondSeed;
}
