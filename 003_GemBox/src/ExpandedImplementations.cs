/*
 * Collects several small helpers: a TransformHandler for transforms that scale and translate each
 * axis separately (x' = M11·x + OffsetX, y' = M22·y + OffsetY), a reader for a fixed-order record
 * header, a list that wraps numbers as data points, fallback rules for chart fonts, pens and
 * brushes, and a codec for comment values that put an 8-byte encoding signature before their text.
 * In RotationHandler the explicit TransformHandler members only forward to public methods of the
 * same class. Prepend and Append leave their target unchanged when the other operand is Identity,
 * since no case lists it.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;

/// <summary>
/// Every method reads only M11, M22 and the offsets, except the Unknown branches, which also carry
/// M12 and M21 through.
/// </summary>
internal sealed class RotationHandler : TransformHandler
{
    public RotationHandler()
    {
    }

    /// <summary>
    /// Signed product of the two scales, so one mirrored axis gives a negative value; MeasureLength
    /// returns this, while MeasureArea returns its absolute value.
    /// </summary>
    public double GetScaleArea(in AffineTransform a)
    {
        return a.M11 * a.M22;
    }

    /// <summary>
    /// Inverts the transform in place, solving x = (x' - OffsetX)/M11. Example: M11 = 2, OffsetX =
    /// 4 becomes M11 = 0.5, OffsetX = -2, and 10 maps back to 3. Kind is not changed, and a zero
    /// scale leaves a untouched and returns false.
    /// </summary>
    public bool TryNormalize(ref AffineTransform a)
    {
        if (a.M11 == 0 || a.M22 == 0)
            return false;

        a.M11 = 1 / a.M11;
        a.M22 = 1 / a.M22;

        // Must run after the reciprocals above, because each new offset is the negated old offset
        // times the new scale.
        a.OffsetX = -a.OffsetX * a.M11;
        a.OffsetY = -a.OffsetY * a.M22;

        return true;
    }

    /// <summary>
    /// Folds a in front of b, so b afterwards applies a first and then its old self: b's offset
    /// gains a's offset scaled by b's diagonal, and the diagonals multiply.
    /// </summary>
    public void Prepend(in AffineTransform a, ref AffineTransform b)
    {
        switch (a.Kind)
        {
            // A general a makes b general too, and b takes a's off-diagonal terms scaled by b's
            // diagonal.
            case TransformKind.Unknown:
                b.OffsetX += a.OffsetX * b.M11;
                b.OffsetY += a.OffsetY * b.M22;

                b.M12 = a.M12 * b.M22;
                b.M21 = a.M21 * b.M11;
                b.M11 *= a.M11;
                b.M22 *= a.M22;
                b.Kind = TransformKind.Unknown;
                break;
            case TransformKind.Translation:
                b.OffsetX += a.OffsetX * b.M11;
                b.OffsetY += a.OffsetY * b.M22;
                break;
            case TransformKind.Scaling:
                b.M11 *= a.M11;
                b.M22 *= a.M22;
                break;
            case TransformKind.TranslationScaling:
                b.OffsetX += a.OffsetX * b.M11;
                b.OffsetY += a.OffsetY * b.M22;
                b.M11 *= a.M11;
                b.M22 *= a.M22;
                break;
        }
    }

    /// <summary>
    /// Folds b after a and stores the result in a: a's offset is run through b, then b's offset is
    /// added. Example: a with M11 = 2, OffsetX = 1 and b with M11 = 3, OffsetX = 5 gives M11 = 6,
    /// OffsetX = 8.
    /// </summary>
    public void Append(ref AffineTransform a, in AffineTransform b)
    {
        switch (b.Kind)
        {
            case TransformKind.Unknown:
                // The old offsets are saved because OffsetX is overwritten before OffsetY is
                // computed, and OffsetY still needs the original OffsetX.
                double offX = a.OffsetX;
                double offY = a.OffsetY;

                a.M12 = a.M11 * b.M12;
                a.M11 *= b.M11;
                a.M21 = a.M22 * b.M21;
                a.M22 *= b.M22;
                a.OffsetX = offX * b.M11 + offY * b.M21 + b.OffsetX;
                a.OffsetY = offX * b.M12 + offY * b.M22 + b.OffsetY;

                a.Kind = TransformKind.Unknown;
                break;
            case TransformKind.Translation:
                a.OffsetX += b.OffsetX;
                a.OffsetY += b.OffsetY;
                break;
            case TransformKind.Scaling:
                a.M11 *= b.M11;
                a.M22 *= b.M22;
                a.OffsetX *= b.M11;
                a.OffsetY *= b.M22;
                break;
            case TransformKind.TranslationScaling:
                a.M11 *= b.M11;
                a.M22 *= b.M22;
                a.OffsetX = a.OffsetX * b.M11 + b.OffsetX;
                a.OffsetY = a.OffsetY * b.M22 + b.OffsetY;
                break;
        }
    }

    /// <summary>
    /// Adds a translation given in pre-transform units, so it is scaled by the diagonal before it
    /// reaches the offset; OffsetX and OffsetY below do the same per axis. ColorValue serves here
    /// as an (x, y) pair.
    /// </summary>
    public void ApplyTranslation(ref AffineTransform a, in ColorValue b)
    {
        a.OffsetX += b.GetX() * a.M11;
        a.OffsetY += b.GetY() * a.M22;
    }

    public void OffsetX(ref AffineTransform a, double b)
    {
        a.OffsetX += b * a.M11;
    }

    public void OffsetY(ref AffineTransform a, double b)
    {
        a.OffsetY += b * a.M22;
    }

    public void Transform(in AffineTransform a, double x, double y, ref double ax, ref double ay)
    {
        ax = x * a.M11 + a.OffsetX;
        ay = y * a.M22 + a.OffsetY;
    }

    /// <summary>
    /// Same mapping as the overload above, returned as a new ColorValue instead of written through
    /// refs.
    /// </summary>
    public ColorValue Transform(in AffineTransform a, in ColorValue b)
    {
        return new ColorValue(
            b.GetX() * a.M11 + a.OffsetX,
            b.GetY() * a.M22 + a.OffsetY);
    }

    /// <summary>
    /// Maps a rectangle by scaling its origin and size, then flips any negative extent so Width and
    /// Height stay non-negative. Example: X = 1, Width = 2, M11 = -1 gives X = -1, Width = -2, then
    /// X = -3, Width = 2, which covers the image of [1, 3].
    /// </summary>
    public void Transform(in AffineTransform a, ref BoundingRect b)
    {
        b.X *= a.M11;
        b.Y *= a.M22;
        b.Width *= a.M11;
        b.Height *= a.M22;

        if (b.Width < 0)
        {
            b.X += b.Width;
            b.Width = -b.Width;
        }

        if (b.Height < 0)
        {
            b.Y += b.Height;
            b.Height = -b.Height;
        }

        // The offset is added last, after the flip, because it moves the rectangle without
        // changing its size.
        b.X += a.OffsetX;
        b.Y += a.OffsetY;
    }

    /// <summary>
    /// Solves a.OffsetX + x·a.M11 = b.OffsetX, which is the amount OffsetX would have to add to a
    /// to reach b's offset. A scale that the comparer treats as zero yields NaN and false.
    /// </summary>
    public bool TryGetOffsetX(in AffineTransform a, in AffineTransform b, IEqualityComparer<double> eq, out double x)
    {
        if (eq.Equals(a.M11, 0))
        {
            x = double.NaN;
            return false;
        }

        x = (b.OffsetX - a.OffsetX) / a.M11;
        return true;
    }

    public bool TryGetOffsetY(in AffineTransform a, in AffineTransform b, IEqualityComparer<double> eq, out double y)
    {
        if (eq.Equals(a.M22, 0))
        {
            y = double.NaN;
            return false;
        }

        y = (b.OffsetY - a.OffsetY) / a.M22;
        return true;
    }

    /// <summary>
    /// Solves both axes at once; if either scale counts as zero, positions is default and nothing
    /// is divided.
    /// </summary>
    public bool TryGetOffset(in AffineTransform a, in AffineTransform b, IEqualityComparer<double> eq, out ColorValue positions)
    {
        if (eq.Equals(a.M11, 0) || eq.Equals(a.M22, 0))
        {
            positions = default;
            return false;
        }

        positions = new ColorValue((b.OffsetX - a.OffsetX) / a.M11,
            (b.OffsetY - a.OffsetY) / a.M22);
        return true;
    }

    /// <summary>
    /// Compares only the linear parts, never the offsets, and uses b.Kind to pick which entries
    /// matter. As a side effect it can change the Kind of a or of b.
    /// </summary>
    public bool AreEqual(ref AffineTransform a, ref AffineTransform b, IEqualityComparer<double> eq)
    {
        switch (b.Kind)
        {
            case TransformKind.Identity:
            case TransformKind.Translation:
                // For Identity or Translation, a passes only if both of its scales are about 1,
                // and a is then relabeled Translation.
                if (eq.Equals(1, a.M11) && eq.Equals(1, a.M22))
                    a.Kind = TransformKind.Translation;
                else
                    return false;

                return true;
            case TransformKind.Scaling:
            case TransformKind.TranslationScaling:
                return eq.Equals(b.M11, a.M11) && eq.Equals(b.M22, a.M22);
            case TransformKind.Unknown:
                // A general b whose off-diagonals are about zero and whose diagonal matches a is
                // relabeled TranslationScaling.
                if (eq.Equals(b.M11, a.M11) && eq.Equals(b.M12, 0) && eq.Equals(b.M21, 0) && eq.Equals(b.M22, a.M22))
                {
                    b.Kind = TransformKind.TranslationScaling;
                    return true;
                }

                break;
        }

        return false;
    }

    /// <summary>
    /// Like AreEqual, but it also compares offsets, and on a match it snaps a's near-equal values
    /// to exact ones or relabels b with a narrower Kind.
    /// </summary>
    public bool AreClose(ref AffineTransform a, ref AffineTransform b, IEqualityComparer<double> eq)
    {
        switch (b.Kind)
        {
            case TransformKind.Identity:
                if (eq.Equals(1, a.M11) && eq.Equals(1, a.M22) && eq.Equals(0, a.OffsetX) && eq.Equals(0, a.OffsetY))
                {
                    // A match with Identity zeroes a's scales and offsets and marks a as Identity.
                    a.M11 = a.M22 = a.OffsetX = a.OffsetY = 0;
                    a.Kind = TransformKind.Identity;
                    return true;
                }

                break;
            case TransformKind.Translation:
                if (eq.Equals(b.OffsetX, a.OffsetX) && eq.Equals(b.OffsetY, a.OffsetY) && eq.Equals(1, a.M11) && eq.Equals(1, a.M22))
                {
                    // Scales within tolerance of 1 are set to exactly 1.
                    a.M11 = a.M22 = 1;
                    a.Kind = TransformKind.Translation;
                    return true;
                }

                break;
            case TransformKind.Scaling:
                if (eq.Equals(b.M11, a.M11) && eq.Equals(b.M22, a.M22) && eq.Equals(0, a.OffsetX) && eq.Equals(0, a.OffsetY))
                {
                    a.OffsetX = a.OffsetY = 0;
                    a.Kind = TransformKind.Scaling;
                    return true;
                }

                break;
            case TransformKind.TranslationScaling:
                return eq.Equals(b.M11, a.M11) && eq.Equals(b.M22, a.M22) && eq.Equals(b.OffsetX, a.OffsetX) && eq.Equals(b.OffsetY, a.OffsetY);
            case TransformKind.Unknown:
                // Off-diagonals within tolerance of zero are set to exactly zero on b before b is
                // relabeled.
                if (eq.Equals(b.M11, a.M11) && eq.Equals(b.M12, 0) && eq.Equals(b.M21, 0) && eq.Equals(b.M22, a.M22) && eq.Equals(b.OffsetX, a.OffsetX) && eq.Equals(b.OffsetY, a.OffsetY))
                {
                    b.M12 = b.M21 = 0;
                    b.Kind = TransformKind.TranslationScaling;
                    return true;
                }

                break;
        }

        return false;
    }

    public double GetAbsScaleX(in AffineTransform a)
    {
        return Math.Abs(a.M11);
    }

    public double GetAbsArea(in AffineTransform a)
    {
        return Math.Abs(a.M11 * a.M22);
    }

    /// <summary>
    /// Splits a into a scale factor, a position and a remaining transform. A uniform positive scale
    /// is taken out whole and a is reset to default; otherwise the larger absolute scale is taken
    /// out, and a keeps the normalized diagonal as a Scaling.
    /// </summary>
    public bool Decompose(ref AffineTransform a, out double scaleX, out ColorValue positions)
    {
        if (a.M11 > 0 && a.M11 == a.M22)
        {
            scaleX = a.M11;
            positions = a.GetOffset();

            a = default;
            return true;
        }
        else if (a.M11 != 0 && a.M22 != 0)
        {
            scaleX = Math.Max(Math.Abs(a.M11), Math.Abs(a.M22));
            double coefX = 1 / scaleX;

            a.M11 *= coefX;
            a.M22 *= coefX;
            // The offsets are divided by the normalized diagonal. Example: M11 = 4, M22 = -2,
            // offset (8, 6) gives scale 4, diagonal (1, -0.5) and position (8, -12).
            positions = new ColorValue(a.OffsetX / a.M11, a.OffsetY / a.M22);

            a.OffsetX = 0;
            a.OffsetY = 0;
            a.Kind = TransformKind.Scaling;
            return true;
        }

        // A zero on either axis cannot be normalized, so a scale of 0 and a default position
        // signal failure.
        scaleX = 0;
        positions = default;
        return false;
    }

    /// <summary>
    /// Same shape as Decompose, but the scale is the square root of the absolute determinant, so
    /// after division the product of the two diagonals is ±1.
    /// </summary>
    public bool DecomposeByArea(ref AffineTransform a, out double scaleX, out ColorValue positions)
    {
        if (a.M11 > 0 && a.M11 == a.M22)
        {
            scaleX = a.M11;
            positions = a.GetOffset();

            a = default;
            return true;
        }

        double det = a.M11 * a.M22;
        scaleX = Math.Sqrt(Math.Abs(det));

        // Rejects a zero determinant (either scale zero) and whatever MathUtil2.IsNotFinite flags,
        // before 1/scaleX is taken.
        if (MathUtil2.IsNotFinite(scaleX) || scaleX == 0)
        {
            positions = default;
            return false;
        }

        double coefX = 1 / scaleX;
        a.M11 *= coefX;
        a.M22 *= coefX;

        // Each offset is multiplied by the other axis's normalized scale, and both are negated for
        // a negative determinant. Example: M11 = 4, M22 = 1, offset (2, 3) gives scale 2, diagonal
        // (2, 0.5) and position (1, 6).
        positions = new ColorValue(a.M22 * a.OffsetX, a.M11 * a.OffsetY);
        if (det < 0)
            positions = new ColorValue(-positions.GetX(), -positions.GetY());

        a.OffsetX = 0;
        a.OffsetY = 0;
        a.Kind = TransformKind.Scaling;
        return true;
    }

    /// <summary>
    /// Passes four values to PointFactory.CreateMatrix: the two scales, then OffsetX + (M11 -
    /// 1)·o.x and (1 - M22)·o.y - OffsetY. Example: M11 = 2, OffsetX = 0, o.x = 5 gives 5 for the
    /// third value.
    /// </summary>
    public Matrix3x2 ToMatrix2(in AffineTransform a, ColorValue o)
    {
        return PointFactory.CreateMatrix(
            a.M11,
            a.M22,
            a.OffsetX + (a.M11 - 1) * o.GetX(),
            (1 - a.M22) * o.GetY() - a.OffsetY);
    }

    /// <summary>
    /// The rectangle is the image of the unit square, with its origin at the offset and a size of
    /// M11 by M22; it is produced only when both scales are positive.
    /// </summary>
    public bool TryToRect(in AffineTransform a, out BoundingRect bounds)
    {
        if (a.M11 > 0 && a.M22 > 0)
        {
            bounds = new BoundingRect(a.OffsetX, a.OffsetY, a.M11, a.M22);
            return true;
        }

        bounds = default;
        return false;
    }

    /// <summary>
    /// The explicit interface members from here on only forward to the public methods above, so any
    /// change in behavior belongs there.
    /// </summary>
    double TransformHandler.MeasureLength(in AffineTransform a)
    {
        return GetScaleArea(in a);
    }

    void TransformHandler.CopyPoint(in AffineTransform a, ref AffineTransform b)
    {
        Prepend(in a, ref b);
    }

    void TransformHandler.AssignPoint(ref AffineTransform a, in AffineTransform b)
    {
        Append(ref a, in b);
    }

    void TransformHandler.ApplyTransform(ref AffineTransform a, in ColorValue b)
    {
        ApplyTranslation(ref a, in b);
    }

    void TransformHandler.ToPolar(in AffineTransform a, double x, double y, ref double ax, ref double ay)
    {
        Transform(in a, x, y, ref ax, ref ay);
    }

    ColorValue TransformHandler.Transform(in AffineTransform a, in ColorValue b)
    {
        return Transform(in a, in b);
    }

    void TransformHandler.Project(in AffineTransform a, ref BoundingRect b)
    {
        Transform(in a, ref b);
    }

    bool TransformHandler.TryGetDistance(in AffineTransform a, in AffineTransform b, IEqualityComparer<double> eq, out double x)
    {
        return TryGetOffsetX(in a, in b, eq, out x);
    }

    bool TransformHandler.TryGetAngle(in AffineTransform a, in AffineTransform b, IEqualityComparer<double> eq, out double y)
    {
        return TryGetOffsetY(in a, in b, eq, out y);
    }

    bool TransformHandler.TryGetVector(in AffineTransform a, in AffineTransform b, IEqualityComparer<double> eq, out ColorValue positions)
    {
        return TryGetOffset(in a, in b, eq, out positions);
    }

    double TransformHandler.GetX(in AffineTransform a)
    {
        return GetAbsScaleX(in a);
    }

    double TransformHandler.MeasureArea(in AffineTransform a)
    {
        return GetAbsArea(in a);
    }

    Matrix3x2 TransformHandler.ToMatrix(in AffineTransform a, ColorValue o)
    {
        return ToMatrix2(in a, o);
    }

    bool TransformHandler.TryProject(in AffineTransform a, out BoundingRect bounds)
    {
        return TryToRect(in a, out bounds);
    }
}

/// <summary>
/// Fields are set only through Read, because the constructor is private.
/// </summary>
internal readonly struct RecordHeader6
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort depth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort format;

    private RecordHeader6(int offset, int length, ushort width, ushort height, ushort depth, ushort format)
    {
        this.offset = offset;
        this.length = length;
        this.width = width;
        this.height = height;
        this.depth = depth;
        this.format = format;
    }

    public int GetOffset()
    {
        return offset;
    }

    public int GetLength()
    {
        return length;
    }

    public ushort GetWidth()
    {
        return width;
    }

    public ushort GetHeight()
    {
        return height;
    }

    public ushort GetDepth()
    {
        return depth;
    }

    public ushort GetFormat()
    {
        return format;
    }

    /// <summary>
    /// Reads offset and length through ReadInt32LE, then width, height, depth and format through
    /// ReadUInt16LE; the order of these calls is the order of the values in the stream.
    /// </summary>
    public static RecordHeader6 Read(Stream stream)
    {
        var offset = StreamExtensions.ReadInt32LE(stream);
        var length = StreamExtensions.ReadInt32LE(stream);
        var width = StreamExtensions.ReadUInt16LE(stream);
        var height = StreamExtensions.ReadUInt16LE(stream);
        var depth = StreamExtensions.ReadUInt16LE(stream);
        var format = StreamExtensions.ReadUInt16LE(stream);
        return new RecordHeader6(offset, length, width, height, depth, format);
    }
}

internal sealed class NumericSeriesBuilder : ListBase<DataPoint2>
{
    internal NumericSeriesBuilder(SeriesState a) : base(a)
    {
    }

    public void Flush()
    {
        FlushItems();
    }

    /// <summary>
    /// Wraps each value, null included, in a DataPoint2, hands it to the base list through AddItem,
    /// and returns that same instance.
    /// </summary>
    public DataPoint2 Add(double? a)
    {
        var point = new DataPoint2(a);
        AddItem(point);
        return point;
    }

    /// <summary>
    /// Adds the elements in array order; an empty array adds nothing, and a null one throws
    /// NullReferenceException from the foreach.
    /// </summary>
    public void AddRange(double[] a)
    {
        foreach (var number in a)
            Add(number);
    }
}

internal static class AxisScaleMapper
{
    /// <summary>
    /// Returns the fallback when there is no style, no font name or a font size of zero; only
    /// otherwise does the style build its own font from the registry.
    /// </summary>
    internal static FontHandle ResolveOrDefault(TextStyle3 style, FontHandle fallback, FontRegistry registry)
    {
        if (style == null || string.IsNullOrEmpty(style.GetFontName()) || style.GetFontSize() == 0)
            return fallback;
        return style.GetFont(registry);
    }

    internal static Pen ResolveLayoutFrom(PathState state, Pen pen)
    {
        return ResolveLayout(state, pen.GetBrush(), pen.GetWidth(), pen.GetDashPattern(), pen.GetLineCap(), pen.GetLineJoin());
    }

    /// <summary>
    /// Without a path state, the caller's brush, width and dash pattern are used directly. With
    /// one, a non-empty state brush wins, the dash pattern always comes from the state, and the
    /// width follows the visibility cases below.
    /// </summary>
    internal static Pen ResolveLayout(PathState state, Brush3 brush, double width, DashPattern dashPattern, LineCap3 lineCap, LineJoin lineJoin)
    {
        if (state == null)
            return new Pen(brush, width, lineCap, lineJoin, 10, dashPattern);

        var fill = brush;
        if (!state.GetBrush().IsEmpty())
            fill = state.GetBrush();

        // The width starts from state.GetOpacity(). Hidden gives 0; visible with 0 falls back to
        // the width argument; visible with 1.5 keeps 1.5.
        var lineWidth = state.GetOpacity();
        if (!state.GetVisible())
            lineWidth = 0;
        if (state.GetVisible() && lineWidth == 0)
            lineWidth = width;

        return new Pen(fill, lineWidth, lineCap, lineJoin, 10, state.GetDashPattern());
    }

    /// <summary>
    /// force returns the options fill even when it is empty; a null options object always yields
    /// the fallback.
    /// </summary>
    internal static Brush3 ResolveOrigin(LegendOptions options, Brush3 fallback, bool force)
    {
        if (options != null && (!options.GetFill().IsEmpty() || force))
            return options.GetFill();
        return fallback;
    }

    /// <summary>
    /// A non-empty style brush overrides the fallback.
    /// </summary>
    internal static Brush3 ResolveOrigin(TextStyle3 style, Brush3 fallback)
    {
        if (style != null && !style.GetBrush().IsEmpty())
            return style.GetBrush();
        return fallback;
    }
}

internal static class CommentCodec
{
    /// <summary>
    /// Each signature array has 8 bytes, the same length that every encoder and decoder in this
    /// class writes or skips before the text.
    /// </summary>
    private static ReadOnlySpan<byte> GetAsciiSignature()
    {
        return new byte[] { 65, 83, 67, 73, 73, 0, 0, 0 };
    }

    private static ReadOnlySpan<byte> GetJisSignature()
    {
        return new byte[] { 74, 73, 83, 0, 0, 0, 0, 0 };
    }

    private static ReadOnlySpan<byte> GetUnicodeSignature()
    {
        return new byte[] { 85, 78, 73, 67, 79, 68, 69, 0 };
    }

    private static ReadOnlySpan<byte> GetUndefinedSignature()
    {
        return new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
    }

    /// <summary>
    /// Fetched from CodePagesEncodingProvider on every access, not cached.
    /// </summary>
    private static Encoding JisEncoding
    {
        get
        {
            return CodePagesEncodingProvider.Instance.GetEncoding(20932);
        }
    }

    public static bool IsCommentTag(ValueSource2 tag)
    {
        return tag == ValueSource2.GPSProcessingMethod || tag == ValueSource2.GPSAreaInformation || tag == ValueSource2.UserComment;
    }

    public static ReadOnlySpan<byte> GetSignature(Comment.CommentEncoding codeType)
    {
        switch (codeType)
        {
            case Comment.CommentEncoding.ASCII: return GetAsciiSignature();
            case Comment.CommentEncoding.JIS: return GetJisSignature();
            case Comment.CommentEncoding.Unicode: return GetUnicodeSignature();
            case Comment.CommentEncoding.Undefined: return GetUndefinedSignature();
            default: return GetUndefinedSignature();
        }
    }

    /// <summary>
    /// Undefined and any unlisted value both fall back to UTF-8, and GetSignature gives both the
    /// same signature.
    /// </summary>
    public static Encoding GetEncoding(Comment.CommentEncoding codeType)
    {
        switch (codeType)
        {
            case Comment.CommentEncoding.ASCII: return Encoding.ASCII;
            case Comment.CommentEncoding.JIS: return JisEncoding;
            case Comment.CommentEncoding.Unicode: return Encoding.Unicode;
            case Comment.CommentEncoding.Undefined: return Encoding.UTF8;
            default: return Encoding.UTF8;
        }
    }

    /// <summary>
    /// The first 8 bytes choose the encoding and the rest is decoded as text; an unknown or short
    /// prefix gives false and a default Comment.
    /// </summary>
    public static bool TryDecode(ReadOnlySpan<byte> buffer, out Comment result)
    {
        if (TryReadCode(buffer, out var codeType))
        {
            var text = TextHelper2.GetString(GetEncoding(codeType), buffer.Slice(8));
            result = new Comment(codeType, text);
            return true;
        }
        else
        {
            result = default;
            return false;
        }
    }

    /// <summary>
    /// Must agree with Encode, which writes the signature plus the encoded text bytes, so a buffer
    /// of this size fits the result.
    /// </summary>
    public static uint GetByteSize(Comment value)
    {
        return (uint)(GetEncoding(value.GetCode()).GetByteCount(value.GetText()) + 8);
    }

    /// <summary>
    /// The buffer must hold the 8 signature bytes plus the text; Span.CopyTo throws
    /// ArgumentException if the buffer is shorter than the signature. Returns the total number of
    /// bytes written.
    /// </summary>
    public static int Encode(Comment value, Span<byte> buffer)
    {
        GetSignature(value.GetCode()).CopyTo(buffer);
        var text = value.GetText();
        var num = EncodeText(GetEncoding(value.GetCode()), text, buffer.Slice(8));
        return num + 8;
    }

    public static unsafe int EncodeText(Encoding encoding, string value, Span<byte> buffer)
    {
        // An empty string returns 0 without pinning anything or calling the encoder.
        if (value.Length == 0)
            return 0;
        fixed (char* chars = value)
        {
            fixed (byte* bytes = &buffer.GetPinnableReference())
            {
                return encoding.GetBytes(chars, value.Length, bytes, buffer.Length);
            }
        }
    }

    /// <summary>
    /// Reads the first 8 bytes as one little-endian 64-bit value and matches it against four known
    /// values. Short buffers and unmatched values return false, with codeType still set to ASCII.
    /// </summary>
    private static bool TryReadCode(ReadOnlySpan<byte> buffer, out Comment.CommentEncoding codeType)
    {
        if (buffer.Length >= 8)
        {
            var num = BinaryPrimitives.ReadUInt64LittleEndian(buffer);
            switch (num)
            {
                case 5458250uL:
                    codeType = Comment.CommentEncoding.JIS;
                    return true;
                case 314761761601uL:
                    codeType = Comment.CommentEncoding.ASCII;
                    return true;
                case 19496880615018069uL:
                    codeType = Comment.CommentEncoding.Unicode;
                    return true;
                case 0uL:
                    codeType = Comment.CommentEncoding.Undefined;
                    return true;
            }
        }

        codeType = Comment.CommentEncoding.ASCII;
        return false;
    }
}
