/*
 * Groups several small internal types that share no state: an ITransformOps implementation over
 * the Matrix struct that works mainly through OffsetX and OffsetY and branches on the Kind tag, a
 * disposable wrapper around a CachedEntryProvider, a packed hashable entry value, two readers that
 * build tables from a BigEndianReader, a one-byte-per-char codec, an image threshold filter, a
 * record that writes itself through a PaddedStringWriter, and a registry configurator. On the
 * TransformOps side, callers go through the explicit interface members, which forward one to one
 * to the public methods. Binary input flows from BigEndianReader into ValueTable2.Read and
 * EntryTable4.Read, and output flows from NameTableRecord.WriteRecord into the writer.
 * ModuleConfigurator.Accept wires an encoder, a decoder and a format detector into the settings
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
/// <summary>
/// The explicit ITransformOps members at the end forward to the public methods by position, not by
/// name, so editing a public method changes the interface member mapped to it.
/// </summary>
internal sealed class TransformOps : ITransformOps {
    public TransformOps() {
    }
    /// <summary>
    /// Returns the constant 1 whatever the matrix holds.
    /// </summary>
    public double GetDeterminant(in Matrix matrix) {
        return 1;
    }
    /// <summary>
    /// Negates both offsets in place and leaves M11, M12, M21, M22 and Kind untouched, so offsets
    /// (3, -2) become (-3, 2); it reports success in every case.
    /// </summary>
    public bool TryInvert(ref Matrix matrix) {
        matrix.OffsetX = -matrix.OffsetX;
        matrix.OffsetY = -matrix.OffsetY;
        return true;
    }
    /// <summary>
    /// Branches on the incoming transform's Kind; kinds not listed here, such as Identity, fall
    /// through and leave matrix unchanged. In the Scaling case the matrix keeps its offsets as they
    /// are, whereas AppendTransform scales them.
    /// </summary>
    public void PrependTransform(in Matrix transform, ref Matrix matrix) {
        switch (transform.Kind) {
            case MatrixKind.Translation:
                matrix.OffsetX += transform.OffsetX;
                matrix.OffsetY += transform.OffsetY;
                break;
            // Copies the scale factors into matrix rather than combining them, then tags the
            // result TranslationScaling because an existing offset may still be present.
            case MatrixKind.Scaling:
                matrix.M11 = transform.M11;
                matrix.M22 = transform.M22;
                matrix.Kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.TranslationScaling:
                matrix.M11 = transform.M11;
                matrix.M22 = transform.M22;
                matrix.OffsetX += transform.OffsetX;
                matrix.OffsetY += transform.OffsetY;
                matrix.Kind = MatrixKind.TranslationScaling;
                break;
            // A general transform copies all four linear entries and adds its offset, and the
            // result stays tagged Unknown.
            case MatrixKind.Unknown:
                matrix.M11 = transform.M11;
                matrix.M12 = transform.M12;
                matrix.M21 = transform.M21;
                matrix.M22 = transform.M22;
                matrix.OffsetX += transform.OffsetX;
                matrix.OffsetY += transform.OffsetY;
                matrix.Kind = MatrixKind.Unknown;
                break;
        }
    }
    /// <summary>
    /// Runs the matrix's existing offset through the incoming transform, which is what separates
    /// appending from PrependTransform; the Translation case only adds offsets and keeps the
    /// current Kind.
    /// </summary>
    public void AppendTransform(ref Matrix matrix, in Matrix transform) {
        switch (transform.Kind) {
            case MatrixKind.Translation:
                matrix.OffsetX += transform.OffsetX;
                matrix.OffsetY += transform.OffsetY;
                break;
            case MatrixKind.Scaling:
                matrix.M11 = transform.M11;
                matrix.M22 = transform.M22;
                // Scales the existing offset by the new factors; offset (2, 3) with M11 = 2 and
                // M22 = 4 becomes (4, 12).
                matrix.OffsetX *= transform.M11;
                matrix.OffsetY *= transform.M22;
                matrix.Kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.TranslationScaling:
                matrix.M11 = transform.M11;
                matrix.M22 = transform.M22;
                // Scales the offset and then adds the new translation; offset (2, 3) with M11 = 2,
                // M22 = 4 and offset (1, 1) becomes (5, 13).
                matrix.OffsetX = matrix.OffsetX * transform.M11 + transform.OffsetX;
                matrix.OffsetY = matrix.OffsetY * transform.M22 + transform.OffsetY;
                matrix.Kind = MatrixKind.TranslationScaling;
                break;
            case MatrixKind.Unknown:
                // Keeps the old OffsetX because the next assignment to matrix.OffsetX overwrites
                // it before the OffsetY formula needs it; without this copy the new Y would mix in
                // the already transformed X.
                double offsetX = matrix.OffsetX;
                matrix.M11 = transform.M11;
                matrix.M12 = transform.M12;
                matrix.M21 = transform.M21;
                matrix.M22 = transform.M22;
                matrix.OffsetX = matrix.OffsetX * transform.M11 + matrix.OffsetY * transform.M21 + transform.OffsetX;
                matrix.OffsetY = offsetX * transform.M12 + matrix.OffsetY * transform.M22 + transform.OffsetY;
                matrix.Kind = MatrixKind.Unknown;
                break;
        }
    }
    /// <summary>
    /// Adds the point's X and Y to the offsets; the Kind tag is left as it was.
    /// </summary>
    public void TranslateBy(ref Matrix matrix, in Point2D offset) {
        matrix.OffsetX += offset.X();
        matrix.OffsetY += offset.Y();
    }
    public void Scale(ref Matrix matrix, double value) {
        matrix.OffsetX += value;
    }
    public void Rotate(ref Matrix matrix, double value) {
        matrix.OffsetY += value;
    }
    /// <summary>
    /// Applies only the offset part, so (1, 1) with offsets (2, 3) yields (3, 4) whatever the
    /// linear entries hold.
    /// </summary>
    public void TransformPoint2(in Matrix matrix, double x, double y, ref double resultX, ref double resultY) {
        resultX = x + matrix.OffsetX;
        resultY = y + matrix.OffsetY;
    }
    /// <summary>
    /// Same arithmetic as TransformPoint2, but it returns a new Point2D instead of writing through
    /// refs.
    /// </summary>
    public Point2D TransformVector(in Matrix matrix, in Point2D point) {
        return new Point2D(point.X() + matrix.OffsetX, point.Y() + matrix.OffsetY);
    }
    /// <summary>
    /// Moves the rectangle's origin by the offsets and leaves its width and height unchanged.
    /// </summary>
    public void TransformBounds(in Matrix matrix, ref DoubleRect bounds) {
        bounds.X += matrix.OffsetX;
        bounds.Y += matrix.OffsetY;
    }
    /// <summary>
    /// Delta is second minus first, so first OffsetX 2 and second OffsetX 5 give 3; it always
    /// returns true.
    /// </summary>
    public bool DeltaX(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out double delta) {
        delta = second.OffsetX - first.OffsetX;
        return true;
    }
    public bool DeltaY(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out double delta) {
        delta = second.OffsetY - first.OffsetY;
        return true;
    }
    /// <summary>
    /// Combines the DeltaX and DeltaY arithmetic into one point, for example offsets (1, 1) and (4,
    /// 6) give (3, 5).
    /// </summary>
    public bool DeltaPoint(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out Point2D delta) {
        delta = new Point2D(second.OffsetX - first.OffsetX, second.OffsetY - first.OffsetY);
        return true;
    }
    /// <summary>
    /// Decides from other.Kind alone whether other can be treated as translation only, and lowers
    /// its Kind tag in place when the linear part matches identity under the comparer. Identity and
    /// Translation already qualify as they are.
    /// </summary>
    public bool TrySimplify(ref Matrix matrix, ref Matrix other, IEqualityComparer<double> comparer) {
        switch (other.Kind) {
            case MatrixKind.Identity:
            case MatrixKind.Translation:
                return true;
            case MatrixKind.Scaling:
                if (comparer.Equals(other.M11, 1) && comparer.Equals(other.M22, 1)) {
                    // Zeroes the diagonal so that this Identity form holds the same zero entries
                    // as the Identity forms that AreApproximatelyEqual writes.
                    other.M11 = other.M22 = 0;
                    other.Kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.TranslationScaling:
                if (comparer.Equals(other.M11, 1) && comparer.Equals(other.M22, 1)) {
                    // Only the tag changes, and M11 and M22 keep their near-one values; this
                    // differs from AreApproximatelyEqual, which snaps them to exactly 1.
                    other.Kind = MatrixKind.Translation;
                    return true;
                }
                return false;
            case MatrixKind.Unknown:
                if (comparer.Equals(other.M11, 1) && comparer.Equals(other.M12, 0) && comparer.Equals(other.M21, 0) && comparer.Equals(other.M22, 1)) {
                    other.Kind = MatrixKind.Translation;
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Compares the two matrices by other.Kind using the supplied comparer and, on a match, can
    /// rewrite either argument into a normalized form, so callers must not rely on the inputs
    /// staying unchanged. The Translation case is the only branch that compares without writing
    /// anything.
    /// </summary>
    public bool AreApproximatelyEqual(ref Matrix matrix, ref Matrix other, IEqualityComparer<double> comparer) {
        MatrixKind kind = other.Kind;
        switch (kind) {
            case MatrixKind.Identity:
                // Tests matrix's offsets against zero, not against other, and on a match resets
                // only matrix to an all-zero Identity.
                if (comparer.Equals(0, matrix.OffsetX) && comparer.Equals(0, matrix.OffsetY)) {
                    matrix.M11 = matrix.M22 = matrix.OffsetX = matrix.OffsetY = 0;
                    matrix.Kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.Translation:
                return comparer.Equals(other.OffsetX, matrix.OffsetX) && comparer.Equals(other.OffsetY, matrix.OffsetY);
            case MatrixKind.Scaling:
                // A unit scale with a zero matrix offset counts as Identity, so both matrices are
                // reset to zero entries and tagged Identity.
                if (comparer.Equals(other.M11, 1) && comparer.Equals(other.M22, 1) && comparer.Equals(0, matrix.OffsetX) && comparer.Equals(0, matrix.OffsetY)) {
                    matrix.M11 = matrix.M22 = matrix.OffsetX = matrix.OffsetY = other.M11 = other.M22 = 0;
                    other.Kind = matrix.Kind = MatrixKind.Identity;
                    return true;
                }
                return false;
            case MatrixKind.TranslationScaling:
                if (comparer.Equals(other.M11, 1) && comparer.Equals(other.M22, 1) && comparer.Equals(other.OffsetX, matrix.OffsetX) && comparer.Equals(other.OffsetY, matrix.OffsetY)) {
                    // Snaps the approximately-one diagonal to exactly 1 so that later operations
                    // on the Translation form see exact unit scale.
                    other.M11 = other.M22 = 1;
                    other.Kind = MatrixKind.Translation;
                    return true;
                }
                return false;
            case MatrixKind.Unknown:
                if (comparer.Equals(other.M11, 1) && comparer.Equals(other.M12, 0) && comparer.Equals(other.M21, 0) && comparer.Equals(other.M22, 1) && comparer.Equals(other.OffsetX, matrix.OffsetX) && comparer.Equals(other.OffsetY, matrix.OffsetY)) {
                    // Writes exact identity values over the near-identity linear part before
                    // retagging, for the same reason as the TranslationScaling branch.
                    other.M11 = other.M22 = 1;
                    other.M12 = other.M21 = 0;
                    other.Kind = MatrixKind.Translation;
                    return true;
                }
                return false;
            default:
                return false;
        }
    }
    /// <summary>
    /// Both scale getters return the constant 1 whatever the matrix holds.
    /// </summary>
    public double GetScaleX(in Matrix matrix) {
        return 1;
    }
    public double GetScaleY(in Matrix matrix) {
        return 1;
    }
    /// <summary>
    /// Reports scale 1 and the current offset, then resets matrix to its default value. The offset
    /// has to be read first, because the reset erases it.
    /// </summary>
    public bool TryDecompose(ref Matrix matrix, out double scale, out Point2D offset) {
        scale = 1;
        offset = matrix.GetOffset();
        matrix = default;
        return true;
    }
    /// <summary>
    /// Has the same body as TryDecompose, so both produce identical outputs and leave the matrix in
    /// the same reset state.
    /// </summary>
    public bool TryDecomposeScale(ref Matrix matrix, out double scale, out Point2D offset) {
        scale = 1;
        offset = matrix.GetOffset();
        matrix = default;
        return true;
    }
    /// <summary>
    /// Passes OffsetX and the negated OffsetY to PolygonGeometry2.CreateTranslationMatrix, so
    /// offsets (2, 3) are handed over as (2, -3).
    /// </summary>
    public System.Numerics.Matrix3x2 ToMatrix(in Matrix matrix, Point2D origin) {
        return PolygonGeometry2.CreateTranslationMatrix(matrix.OffsetX, -matrix.OffsetY);
    }
    /// <summary>
    /// Produces a 1 by 1 rectangle whose corner sits at the offsets and always reports success.
    /// </summary>
    public bool TryGetBounds(in Matrix matrix, out DoubleRect bounds) {
        bounds = new DoubleRect(matrix.OffsetX, matrix.OffsetY, 1, 1);
        return true;
    }
    /// <summary>
    /// Each explicit member below only forwards to one public method, for example GetAngle returns
    /// GetScaleY and TryGetDistance returns DeltaX.
    /// </summary>
    double ITransformOps.GetDeterminant(in Matrix matrix) {
        return this.GetDeterminant(in matrix);
    }
    void ITransformOps.PrependTransform(in Matrix transform, ref Matrix matrix) {
        this.PrependTransform(in transform, ref matrix);
    }
    void ITransformOps.AppendTo(ref Matrix matrix, in Matrix transform) {
        this.AppendTransform(ref matrix, in transform);
    }
    void ITransformOps.ApplyTransform(ref Matrix matrix, in Point2D offset) {
        this.TranslateBy(ref matrix, in offset);
    }
    void ITransformOps.TransformPoint(in Matrix matrix, double x, double y, ref double resultX, ref double resultY) {
        this.TransformPoint2(in matrix, x, y, ref resultX, ref resultY);
    }
    Point2D ITransformOps.Combine(in Matrix matrix, in Point2D point) {
        return this.TransformVector(in matrix, in point);
    }
    void ITransformOps.ApplyShape(in Matrix matrix, ref DoubleRect bounds) {
        this.TransformBounds(in matrix, ref bounds);
    }
    bool ITransformOps.TryGetDistance(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out double delta) {
        return this.DeltaX(in first, in second, comparer, out delta);
    }
    bool ITransformOps.TryGetAngle(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out double delta) {
        return this.DeltaY(in first, in second, comparer, out delta);
    }
    bool ITransformOps.TryGetTransform(in Matrix first, in Matrix second, IEqualityComparer<double> comparer, out Point2D delta) {
        return this.DeltaPoint(in first, in second, comparer, out delta);
    }
    double ITransformOps.GetScaleX(in Matrix matrix) {
        return this.GetScaleX(in matrix);
    }
    double ITransformOps.GetAngle(in Matrix matrix) {
        return this.GetScaleY(in matrix);
    }
    System.Numerics.Matrix3x2 ITransformOps.ToMatrix3x2(in Matrix matrix, Point2D origin) {
        return this.ToMatrix(in matrix, origin);
    }
    bool ITransformOps.TryGetShape(in Matrix matrix, out DoubleRect bounds) {
        return this.TryGetBounds(in matrix, out bounds);
    }
}
/// <summary>
/// Owns a CachedEntryProvider and disposes it when disposed; subclasses implement Release, which
/// Dispose itself does not call.
/// </summary>
internal abstract class ResourceHolder3 : IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CachedEntryProvider wrapped;
    public abstract void Release();
    internal ResourceHolder3(CachedEntryProvider provider) {
        this.wrapped = provider;
    }
    public CachedEntryProvider GetWrapped() {
        return this.wrapped;
    }
    /// <summary>
    /// Subclasses that override this should call the base version so that the wrapped provider
    /// still gets disposed.
    /// </summary>
    protected virtual void DisposeCore(bool disposing) {
        if (disposing) {
            this.GetWrapped().Dispose();
        }
    }
    public void Dispose() {
        this.DisposeCore(true);
    }
}
/// <summary>
/// Immutable value made of a kind, a limit and a width; equality and hashing both cover all three
/// fields.
/// </summary>
internal struct ObjectEntry : IEquatable<ObjectEntry> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EntryKind2 kind;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly long limit;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly ushort width;
    internal ObjectEntry(EntryKind2 kind, long limit, int width) {
        this.kind = kind;
        this.limit = limit;
        // Width is narrowed to ushort, so only 0 to 65535 round-trips, and the cast keeps just the
        // low 16 bits of larger values.
        this.width = (ushort) width;
    }
    /// <summary>
    /// True for every kind except Constant.
    /// </summary>
    public bool IsFlagged() {
        return this.kind != EntryKind2.Constant;
    }
    public EntryKind2 GetKind() {
        return this.kind;
    }
    public long GetLimit() {
        return this.limit;
    }
    public int GetWidth() {
        return this.width;
    }
    /// <summary>
    /// Folds this entry into running maxima that grow one byte at a time, counting the bytes added
    /// for the limit in counters[1] and for the width in counters[2]. counters[0] is set to 1
    /// whenever the kind is not Table. The array needs at least three slots.
    /// </summary>
    internal void AdvanceBits(int[] counters, ref long maxLimit, ref ushort maxWidth) {
        if (this.kind != EntryKind2.Table) {
            counters[0] = 1;
        }
        while (this.limit > maxLimit) {
            // Each step appends an all-ones byte, so a maximum of 0 becomes 255 and then 65535; a
            // limit of 300 starting from 255 takes one step and raises counters[1] by one.
            maxLimit = maxLimit << 8 | 255;
            counters[1]++;
        }
        while (this.width > maxWidth) {
            maxWidth = (ushort) (maxWidth << 8 | 255);
            counters[2]++;
        }
    }
    public bool Equals(ObjectEntry other) {
        return this.kind == other.kind && this.limit == other.limit && this.width == other.width;
    }
    public override bool Equals(object obj) {
        return obj is ObjectEntry && this.Equals((ObjectEntry) obj);
    }
    /// <summary>
    /// Packs the kind into bits 0 to 1 and the low 29 bits of the limit into bits 2 to 30. A
    /// nonzero width then replaces the top bits, with a field size chosen by its magnitude, so bit
    /// 31 stays clear and the hash is never negative. For a kind with value 1, a limit of 5 and a
    /// width of 10, the packed value is 21, which becomes 21 | 10 &lt;&lt; 27 = 1342177301.
    /// </summary>
    public override int GetHashCode() {
        int hash = ((int) this.kind & 3) | ((int) (this.limit & 536870911) << 2);
        if (this.width > 0) {
            if (this.width <= 15) {
                hash &= 134217727;
                hash |= this.width << 27;
            } else if (this.width <= 255) {
                hash &= 8388607;
                hash |= this.width << 23;
            } else if (this.width <= 4095) {
                hash &= 524287;
                hash |= this.width << 19;
            } else {
                hash &= 32767;
                hash |= this.width << 15;
            }
        }
        return hash;
    }
    /// <summary>
    /// Fills a resource format string with the limit, width and kind, in that argument order.
    /// </summary>
    public override string ToString() {
        return StringFormatter.Format(ResourceStrings.GetString(-1864729856), new object[] { this.limit, this.width, this.kind });
    }
    public static bool operator ==(ObjectEntry left, ObjectEntry right) {
        return left.Equals(right);
    }
    public static bool operator !=(ObjectEntry left, ObjectEntry right) {
        return !(left == right);
    }
}
/// <summary>
/// Holds two parallel arrays that may differ in length; any index past the end of either array
/// reads element 0 instead of throwing.
/// </summary>
internal sealed class ValueTable2 : IBinaryLoadable {
    private readonly short[] deltaValues;
    private readonly ushort[] baseValues;
    public ValueTable2(ushort[] baseValues, short[] deltaValues) {
        this.baseValues = baseValues;
        this.deltaValues = deltaValues;
    }
    /// <summary>
    /// Index 5 on a three-element array returns element 0. A negative index still reaches the array
    /// and throws, and an empty array throws for any index.
    /// </summary>
    public ushort GetBaseValue(int index)
        => index < this.baseValues.Length ? this.baseValues[index] : this.baseValues[0];
    internal short GetDeltaValue(int index)
        => index < this.deltaValues.Length ? this.deltaValues[index] : this.deltaValues[0];
    /// <summary>
    /// The stream stores baseCount interleaved base and delta pairs followed by the extra deltas,
    /// so counts 2 and 4 read b0 d0 b1 d1 d2 d3. deltaCount must be at least baseCount, or the
    /// first loop indexes past deltaValues.
    /// </summary>
    public static ValueTable2 Read(BigEndianReader reader, int baseCount, int deltaCount) {
        ushort[] baseValues = new ushort[baseCount];
        short[] deltaValues = new short[deltaCount];
        for (int i = 0; i < baseCount; i++) {
            baseValues[i] = reader.ReadEnumUInt16();
            deltaValues[i] = reader.ReadEnum16();
        }
        int remaining = deltaCount - baseCount;
        for (int i = 0; i < remaining; i++) {
            deltaValues[baseCount + i] = reader.ReadEnum16();
        }
        return new ValueTable2(baseValues, deltaValues);
    }
}
/// <summary>
/// Singleton codec that maps each char to one byte of the same code and back, so byte counts equal
/// char counts.
/// </summary>
internal sealed class Latin1Encoding : ByteReaderFactory {
    private Latin1Encoding() {
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Latin1Encoding Instance = new Latin1Encoding();
    private protected override bool IsBoundsChecked() {
        return true;
    }
    private protected override int GetCharAt(int value) {
        return value;
    }
    private protected override int GetCharCount(System.ReadOnlySpan<char> chars) {
        return chars.Length;
    }
    /// <summary>
    /// A char above 255 is first handed to EncodingExtensions.FillChars along with its position; if
    /// that call returns, the cast keeps only its low 8 bits. The caller must size bytes to hold
    /// chars.Length entries from byteIndex onward.
    /// </summary>
    private protected override int EncodeChars(ReadOnlySpan<char> chars, byte[] bytes, int byteIndex) {
        for (int i = 0; i < chars.Length; i++) {
            char ch = chars[i];
            if (ch > 255) {
                EncodingExtensions.FillChars(this, '\0', ch, i);
            }
            bytes[byteIndex + i] = (byte) ch;
        }
        return chars.Length;
    }
    /// <summary>
    /// Widens each byte straight to the char with the same code, so 0xE9 becomes U+00E9; a count of
    /// 0 returns the empty string without allocating.
    /// </summary>
    private protected override string DecodeBytes(byte[] bytes, int index, int count) {
        if (count == 0) {
            return string.Empty;
        }
        char[] chars = new char[count];
        for (int i = 0; i < chars.Length; i++) {
            chars[i] = (char) bytes[i + index];
        }
        return new string(chars);
    }
    public override string ToString() {
        return ResourceStrings.GetString(-1864745367);
    }
}
/// <summary>
/// Image filter that carries a threshold, checked with Guard.InRange against the bounds 0 and 1 and
/// defaulting to 0.5, and hands it to an ImageTrimmer for each frame.
/// </summary>
internal sealed class ThresholdProcessor : ImageFilter {
    private readonly float threshold;
    public ThresholdProcessor()
        : this(0.5f) {
    }
    public ThresholdProcessor(float threshold) {
        Guard.InRange(threshold, 0, 1, ResourceStrings.GetString(-1865159406));
        this.threshold = threshold;
    }
    public float GetThreshold() {
        return this.threshold;
    }
    /// <summary>
    /// Builds a new ImageTrimmer on each call, bound to this filter so that the trimmer can read
    /// the threshold.
    /// </summary>
    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> source, Context context) where TPixel : unmanaged, IPixel<TPixel> {
        return new ImageTrimmer<TPixel>(settings, this, source, context);
    }
}
/// <summary>
/// Holds sub-tables located through a list of 16-bit offsets that are relative to the table's own
/// start.
/// </summary>
internal sealed class EntryTable4 {
    private readonly IndexedTables[] entries;
    private EntryTable4(IndexedTables[] entries) {
        this.entries = entries;
    }
    public IndexedTables[] GetEntries() {
        return this.entries;
    }
    /// <summary>
    /// Seeks to offset, reads a count followed by that many 16-bit offsets, then reads each
    /// sub-table at offset plus its relative offset, so a table at 100 with entry offset 8 is read
    /// from 108.
    /// </summary>
    public static EntryTable4 Read(BigEndianReader reader, long offset) {
        reader.SeekTo(offset, SeekOrigin.Begin);
        ushort count = reader.ReadEnumUInt16();
        PooledSpanBuffer<ushort> buffer = new PooledSpanBuffer<ushort>(count);
        try {
            Span<ushort> offsets = buffer.GetSpan();
            // All offsets are read in one pass before any sub-table is read, because the sub-table
            // reads are given other positions in the stream.
            reader.ReadUInt16Into(offsets);
            IndexedTables[] entries = new IndexedTables[count];
            for (int i = 0; i < entries.Length; i++) {
                entries[i] = IndexedTables.Read(reader, offset + offsets[i]);
            }
            return new EntryTable4(entries);
        } finally {
            // The pooled buffer is released in finally, so it also goes back when a sub-table read
            // throws.
            buffer.Dispose();
        }
    }
}
/// <summary>
/// Record whose fields are written in a fixed binary layout; the static validators supply the
/// constant kind and reserved values that WriteRecord emits between the variable parts.
/// </summary>
internal sealed class NameTableRecord : RecordBase<NameTableRecord>, IRecord {
    private static readonly Validator<ushort>.EqualityValidator RecordKind = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 47);
    private PlatformId platformInfo;
    private uint encodingId;
    private uint languageId;
    private string recordText;
    private LabelRecord nameMetadata;
    private string secondaryText;
    private Guid uniqueGuid;
    private uint flags;
    private static readonly Validator<uint>.EqualityValidator ReservedValue1 = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864747389), 0);
    private static readonly Validator<ushort>.EqualityValidator ReservedValue2 = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864747277), 0);
    private static readonly Validator<ushort>.EqualityValidator SecondaryKind = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864747293), 48);
    private static readonly Validator<uint>.EqualityValidator ReservedValue3 = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864747309), 0);
    private static readonly Validator<ushort>.EqualityValidator ReservedValue4 = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864747325), 0);
    public NameTableRecord()
        : base(NameTableRecord.RecordKind) {
    }

    public PlatformId PlatformInfo { get => this.platformInfo; set => this.platformInfo = value; }

    public uint GetEncodingId() {
        return this.encodingId;
    }
    public void SetEncodingId(uint value) {
        this.encodingId = value;
    }
    public uint GetLanguageId() {
        return this.languageId;
    }
    public void SetLanguageId(uint value) {
        this.languageId = value;
    }
    public string GetRecordText() {
        return this.recordText;
    }
    public void SetRecordText(string value) {
        this.recordText = value;
    }

    public LabelRecord NameMetadata { get => this.nameMetadata; set => this.nameMetadata = value; }

    public string GetSecondaryText() {
        return this.secondaryText;
    }
    public void SetSecondaryText(string value) {
        this.secondaryText = value;
    }
    public Guid GetUniqueGuid() {
        return this.uniqueGuid;
    }
    public void SetUniqueGuid(Guid value) {
        this.uniqueGuid = value;
    }
    public uint GetFlags() {
        return this.flags;
    }
    public void SetFlags(uint value) {
        this.flags = value;
    }
    /// <summary>
    /// The write order is: optional platform info, id, text block size, text, two reserved values,
    /// optional metadata, secondary kind, secondary block size, secondary text, two reserved
    /// values, 16 Guid bytes and flags. Both text fields must be non-null because their Length is
    /// read.
    /// </summary>
    public override void WriteRecord(PaddedStringWriter writer) {
        this.PlatformInfo?.WriteRecord(writer);
        writer.Write(this.GetRecordId());
        // The size is computed from the char count of the text, so text of length 5 gives 4 + 5 +
        // 4 + 2 = 15.
        int textBlockSize = 4 + this.GetRecordText().Length + 4 + sizeof(ushort);
        writer.Write(textBlockSize);
        writer.WritePaddedString(this.GetRecordText(), null, true, false, 1);
        writer.Write(NameTableRecord.ReservedValue1.GetValue());
        writer.Write(NameTableRecord.ReservedValue2.GetValue());
        this.NameMetadata?.WriteRecord(writer);
        writer.Write(NameTableRecord.SecondaryKind.GetValue());
        // Adds 16 for the Guid bytes written later in the block, so secondary text of length 5
        // gives 31.
        int secondaryBlockSize = 4 + this.GetSecondaryText().Length + 4 + sizeof(ushort) + 16;
        writer.Write(secondaryBlockSize);
        writer.WritePaddedString(this.GetSecondaryText(), null, true, false, 1);
        writer.Write(NameTableRecord.ReservedValue3.GetValue());
        writer.Write(NameTableRecord.ReservedValue4.GetValue());
        // Guid.ToByteArray yields 16 bytes with the first three groups in little-endian order.
        writer.Write(this.GetUniqueGuid().ToByteArray());
        writer.Write(this.GetFlags());
    }
    /// <summary>
    /// Copies each field into a new record constructed with the same RecordKind validator.
    /// </summary>
    public override NameTableRecord Clone() {
        NameTableRecord copy = new NameTableRecord();
        copy.SetRecordId(this.GetRecordId());
        copy.SetFlags(this.GetFlags());
        copy.SetSecondaryText(this.GetSecondaryText());
        copy.SetRecordText(this.GetRecordText());
        copy.NameMetadata = this.NameMetadata;
        copy.PlatformInfo = this.PlatformInfo;
        copy.SetUniqueGuid(this.GetUniqueGuid());
        copy.SetLanguageId(this.GetLanguageId());
        copy.SetEncodingId(this.GetEncodingId());
        return copy;
    }
}
/// <summary>
/// Registers this module's handlers on the registry of the settings it visits.
/// </summary>
internal sealed class ModuleConfigurator : IDocumentVisitor {
    public ModuleConfigurator() {
    }
    /// <summary>
    /// Uses the single ItemDescriptor instance as the key for both the encoder and the decoder, and
    /// adds a BMP format detector; every call creates new handler objects.
    /// </summary>
    public void Accept(ExecutionSettings settings) {
        settings.GetRegistry().SetEncoder(ItemDescriptor.GetInstance(), new FirstRegistration());
        settings.GetRegistry().SetDecoder(ItemDescriptor.GetInstance(), new DocumentReader());
        settings.GetRegistry().AddFormatDetector(new BmpFormatDetector());
    }
}
