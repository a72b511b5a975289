/*
 * Defines several independent internal types: a table of 16-bit codes loaded from a PDF name or
 * stream, an arc drawable with lazily computed bounds, a point paired with either a numeric
 * constant or an expression, an immutable spreadsheet cell result, a three-component vector, a
 * stream source backed by a resource key, and a renderer for a chart's horizontal value axis. The
 * types share no state. The axis renderer expects its layout calls in order: BuildLayout, then
 * MeasureLayout, then UpdateOffset, then Render, because each step reads fields on the axis
 * context that the one before it writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using External.NPOI.SS.UserModel;

/// <summary>
/// Maps integer indices to 16-bit codes held in a list. Past the end of the list, the indexer
/// returns 0 and TryResolve reports failure, while the identity subclass returns every index
/// unchanged.
/// </summary>
internal class CodeTable : NullHandler
{
    internal readonly IList<ushort> codes;

    public CodeTable(IList<ushort> codes)
    {
        this.codes = codes;
    }

    /// <summary>
    /// This shared instance has an empty list. Load returns it for any name object without checking
    /// which name it is.
    /// </summary>
    public static readonly CodeTable Identity = new IdentityCodeTable();

    public static readonly PdfName CodeTableKey = PdfName.Create(StringTable.GetLabel(-535404199));

    /// <summary>
    /// Null input, and any object that is neither a name nor a stream, yields null, so callers must
    /// handle a missing table. For a stream, the decoded bytes are read in pairs, and the stream is
    /// disposed before the table is returned.
    /// </summary>
    public static CodeTable Load(Value2 value)
    {
        if (value == null)
        {
            return null;
        }

        switch (value.GetUnderlying())
        {
            case PdfObjectType.Name:
                return Identity;
            case PdfObjectType.Stream:
                var streamObject = (ExpressionBase)value;
                using (Stream stream = streamObject.OpenStream(FileAccessMode.Read, ContentEncoding.Decoded, StreamOptions.Default))
                {
                    // The decoded length counts bytes, so it only sets the list's initial
                    // capacity; a 6-byte stream gives three codes.
                    return ReadCodes(stream, streamObject.GetDecodedLength());
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns 0 for an index at or beyond the end instead of throwing; for example, index 5 on a
    /// three-entry table gives 0.
    /// </summary>
    public virtual ushort this[int index]
    {
        get
        {
            if (index >= codes.Count)
            {
                return 0;
            }

            return codes[index];
        }
    }

    /// <summary>
    /// Unlike the indexer, this reports out-of-range codes as unresolved with value 0, so callers
    /// can tell a stored 0 from a missing entry.
    /// </summary>
    public override bool TryResolve(int code, out int value)
    {
        if (code < codes.Count)
        {
            value = codes[code];
            return true;
        }

        value = 0;
        return false;
    }

    /// <summary>
    /// Each pair of bytes forms one big-endian code: bytes 0x01 and 0x2C become 0x012C, which is
    /// 300. Reading stops when ReadByte returns -1 at a pair boundary.
    /// </summary>
    internal static CodeTable ReadCodes(Stream stream, int? count)
    {
        List<ushort> result = count.HasValue ? new List<ushort>(count.Value) : new List<ushort>();
        int high;
        while ((high = stream.ReadByte()) >= 0)
        {
            int low = stream.ReadByte();
            result.Add((ushort)(high << 8 | low));
        }

        return new CodeTable(result.ToArray());
    }

    /// <summary>
    /// Inverse of ReadCodes, high byte first, so 300 is written as 1 then 44, and reading the bytes
    /// back yields the same codes.
    /// </summary>
    internal void WriteCodes(Stream stream)
    {
        for (int i = 0; i < codes.Count; i++)
        {
            ushort code = codes[i];
            int high = code >> 8;
            int low = code & 255;
            stream.WriteByte((byte)high);
            stream.WriteByte((byte)low);
        }
    }

    /// <summary>
    /// Builds the reverse lookup from code to position. Zero codes are skipped, and when a code
    /// repeats, the later position overwrites the earlier one; for example, codes [5, 0, 5] give {5
    /// → 2}.
    /// </summary>
    internal Dictionary<int, int> BuildIndex()
    {
        Dictionary<int, int> index = new Dictionary<int, int>();
        for (int i = 0; i < codes.Count; i++)
        {
            ushort code = codes[i];
            if (code > 0)
            {
                index[code] = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Holds no stored codes, so WriteCodes writes nothing and BuildIndex returns an empty
    /// dictionary; lookups go through the overrides below.
    /// </summary>
    private sealed class IdentityCodeTable : CodeTable
    {
        public IdentityCodeTable()
            : base(Array.Empty<ushort>())
        {
        }

        /// <summary>
        /// The cast keeps the low 16 bits under the default unchecked context, so index 70000 reads
        /// as 4464.
        /// </summary>
        public override ushort this[int index] => (ushort)index;

        /// <summary>
        /// Every code resolves to itself, including negative codes, and the call never reports
        /// failure.
        /// </summary>
        public override bool TryResolve(int code, out int value)
        {
            value = code;
            return true;
        }
    }
}

/// <summary>
/// The bounds are either the given bounding region or, when that region is empty, a region computed
/// from the center and area. Either way they are widened by half the stroke width and cached on the
/// first request.
/// </summary>
internal struct ArcShape : IDrawable
{
    private readonly Vector2 center;
    private readonly ImageSize area;
    private readonly double strokeWidth;
    private readonly ClipRegion boundingRegion;

    /// <summary>
    /// Cache for GetBounds, where empty means not yet computed. Because this is a struct field, the
    /// cached value belongs to the copy on which GetBounds ran.
    /// </summary>
    private ClipRegion bounds;
    public ArcShape(
        Vector2 circleCenter, 
        ImageSize mutualArea, 
        double strokeWidth, 
        ClipRegion boundingElem)
    {
        center = circleCenter;
        area = mutualArea;
        this.strokeWidth = strokeWidth;
        boundingRegion = boundingElem;
        bounds = ClipRegion.Empty;
    }

    public ArcShape(
        Vector2 circleCenter, 
        ImageSize mutualArea, 
        double strokeWidth)
        : this(circleCenter, mutualArea, strokeWidth, ClipRegion.Empty)
    {
    }

    public void SetEnabled(bool force)
    {
    }

    public ClipRegion GetBounds()
    {
        if (bounds.IsEmpty())
        {
            // With a stroke width of 4 the region is inflated by 2. If the result is itself empty,
            // it is computed again on the next call.
            bounds = ClipRegion.Inflate(
                boundingRegion.IsEmpty()
                    ? ShapeBounds.ComputeBounds(center, area)
                    : boundingRegion, 
                strokeWidth / 2d);
        }

        return bounds;
    }

    /// <summary>
    /// The shape reports no transform of its own, only the identity matrix.
    /// </summary>
    public Matrix3x2 GetTransform()
    {
        return Matrix3x2.Identity;
    }
}




/// <summary>
/// Pairs a point with either a numeric constant or an expression. A NaN constant marks the
/// expression case; the constant-taking constructors pass the number through
/// NumericLiteral.Validate before storing it.
/// </summary>
internal struct PointValue : IEquatable<PointValue>, IFormattable
{
    /// <summary>
    /// Format provider for culture-independent formatting.
    /// </summary>
    internal static readonly IFormatProvider InvariantProvider = NumberFormatInfo.InvariantInfo;

    /// <summary>
    /// A per-thread scratch array. A field initializer on a ThreadStatic field would run only once,
    /// so GetBuffer creates the array lazily on first use in each thread. Evaluate reuses it so
    /// calls with an evaluator do not allocate.
    /// </summary>
    [ThreadStatic]
    static double[] buffer;

    static double[] GetBuffer() => buffer ?? (buffer = new double[1]);

    ColorValue point;
    ColorValue2 expression;
    /// <summary>
    /// NaN here means the value holds an expression. Any other number means it holds a constant,
    /// and the expression is left at its default.
    /// </summary>
    double constant;

    /// <summary>
    /// Initializes a new value with the given point and expression.
    /// </summary>
    /// <param name="binCoord">Point of the value.</param>
    /// <param name="offset">Expression of the value.</param>
    public PointValue(ColorValue binCoord, ColorValue2 offset)
    {
        point = binCoord;
        expression = offset;
        constant = double.NaN;
    }

    /// <summary>
    /// Initializes a new value with the given coordinates and expression.
    /// </summary>
    /// <param name="x">First coordinate value.</param>
    /// <param name="y">Second coordinate value.</param>
    /// <param name="offset">Expression of the value.</param>
    public PointValue(double x, double y, ColorValue2 offset) : this(new ColorValue(x, y), offset)
    {
    }

    /// <summary>
    /// Initializes a new value with the given point and numeric constant.
    /// </summary>
    /// <param name="binCoord">Point of the value.</param>
    /// <param name="offset">Numeric constant.</param>
    public PointValue(ColorValue binCoord, double offset)
    {
        point = binCoord;
        expression = default;
        constant = NumericLiteral.Validate(offset);
    }

    /// <summary>
    /// Initializes a new value with the given coordinates and numeric constant.
    /// </summary>
    /// <param name="x">First coordinate value.</param>
    /// <param name="y">Second coordinate value.</param>
    /// <param name="offset">Numeric constant.</param>
    public PointValue(double x, double y, double offset) : this(new ColorValue(x, y), offset)
    {
    }
    /// <summary>
    /// Point of the value.
    /// </summary>
    public ColorValue GetPoint() => point;

    /// <summary>
    /// Changes only the point; whether a constant or an expression is held stays as it was.
    /// </summary>
    internal void SetPoint(ColorValue binCoord)
    {
        point = binCoord;
    }

    /// <summary>
    /// Indicates whether this instance holds a numeric constant by returning true or an expression by returning false.
    /// </summary>
    public bool HasConstant() => !double.IsNaN(constant);

    /// <summary>
    /// Gets the expression of this value.
    /// </summary>
    /// <exception cref="InvalidOperationException">If this instance holds a numeric constant.</exception>
    public ColorValue2 GetExpression()
    {
        if (HasConstant())
        {
            throw new InvalidOperationException(StringTable.GetLabel(-535448792));
        }

        return expression;
    }

    /// <summary>
    /// Switches to the expression case by resetting the constant to NaN. Without that reset,
    /// HasConstant would keep reporting the old constant and GetExpression would throw.
    /// </summary>
    internal void SetExpression(ColorValue2 offset)
    {
        expression = offset;
        constant = double.NaN;
    }

    /// <summary>
    /// Gets the numeric constant of this value.
    /// </summary>
    /// <exception cref="InvalidOperationException">If this instance holds an expression.</exception>
    public double GetConstant()
    {
        if (!HasConstant())
        {
            throw new InvalidOperationException(StringTable.GetLabel(-535448870));
        }

        return constant;
    }

    /// <summary>
    /// Switches to the constant case and clears the expression, the reverse of SetExpression.
    /// </summary>
    internal void Normalize(double value)
    {
        expression = default;
        constant = NumericLiteral.Validate(value);
    }

    /// <summary>
    /// With an evaluator, the constant is placed in the single-slot buffer and the evaluator fills
    /// baseOffset from it; GetConstant throws here if an expression is held. Without an evaluator,
    /// the expression's values are copied into baseOffset, which must be long enough to hold them.
    /// </summary>
    internal void Evaluate(IEvaluator evaluator, Span<double> baseOffset)
    {
        if (evaluator != null)
        {
            var source = GetBuffer();
            source[0] = GetConstant();
            evaluator.Apply(source, baseOffset);
        }
        else
        {
            expression.GetValues().CopyTo(baseOffset);
        }
    }

    internal ColorValue2 Resolve(EvaluationContext context)
    {
        if (HasConstant())
        {
            // Only a constant needs evaluating. The converter's count sets the size of the stack
            // buffer, the evaluator writes the components into it, and they are then wrapped in a
            // new ColorValue2. An expression is returned as held.
            IEvaluator evaluator = CachedAccessorList.ToAccessor(context.Accessors);
            ColorSpaceConverter converter = context.GetConverter();
            Span<double> values = stackalloc double[converter.GetCount()];
            Evaluate(evaluator, values);
            return new ColorValue2(converter, DoubleVector.CreateFromSpan(values, null));
        }

        return GetExpression();
    }

    /// <summary>
    /// <para>Returns a formatted string representing this value. The format specifies the formatting of both coordinates 
    /// and the constant (see <see cref="GetPoint()"/> and <see cref="GetConstant()"/> respectively).</para>
    /// <para>The content of the returned string has no semantic meaning. The format of the returned string is subject to change and 
    /// should not be relied on for serialization.</para>
    /// </summary>
    /// <param name="format">Format to be applied to both coordinates and the constant.</param>
    /// <param name="provider">Format provider to invoke all necessary calls for proper formatting.</param>
    /// <returns>A string representing this instance.</returns>
    public string ToString(string format, IFormatProvider provider)
    {
        // The third argument is either the constant, prefixed by a label, or the expression's own
        // formatted text.
        return string.Format(provider, 
            StringTable.GetLabel(-535449024), 
            point.GetX().ToString(format, provider), 
            point.GetY().ToString(format, provider), 
            HasConstant() ? StringTable.GetLabel(-535448980) + constant.ToString(format, provider) : expression.ToString(format, provider)
        );
    }

    /// <summary>
    /// <para>Returns a string representing this value. The format of the returned string is subject to change and 
    /// should not be relied on for serialization.</para>
    /// </summary>
    /// <returns>A string representing this instance.</returns>
    public override string ToString()
    {
        return ToString(null, null);
    }

    /// <summary>
    /// Indicates, whether the current instance is equal to another instance.
    /// </summary>
    /// <param name="other">A <see cref="PointValue"/> to compare to.</param>
    /// <returns>True, if both instances are equal. False, otherwise.</returns>
    public bool Equals(PointValue other)
    {
        // Constants compare with double.Equals and expressions with their own Equals. A constant
        // never equals an expression, because only one side has NaN.
        return point.Equals(other.point) && (double.IsNaN(constant) ? double.IsNaN(other.constant) && expression.Equals(other.expression) : constant.Equals(other.constant));
    }

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <param name="obj">Another object to compare to. </param>
    /// <returns>True, if this instance and specified object are equal. False, otherwise.</returns>
    /// <remarks>If <paramref name="obj"/> is not <see cref="PointValue"/>, always false.</remarks>
    /// <seealso cref="Equals(PointValue)"/>
    public override bool Equals(object obj)
    {
        if (obj is PointValue other) return Equals(other);
        return false;
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
    public override int GetHashCode()
    {
        // Hashes the same member that Equals compares, so equal values give equal hashes.
        return HashBuilder.Combine(point.GetHashCode(),
            double.IsNaN(constant) ? expression.GetHashCode() : constant.GetHashCode());
    }

    /// <summary>
    /// Indicates whether two <see cref="PointValue"/> instances are equal.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">THe right-hand side.</param>
    /// <returns>True, if both instances are equal. False, otherwise.</returns>
    public static bool operator ==(PointValue lhs, PointValue rhs) => lhs.Equals(rhs);

    /// <summary>
    /// Indicates whether two <see cref="PointValue"/> instances are not equal.
    /// </summary>
    /// <param name="lhs">The left-hand side.</param>
    /// <param name="rhs">THe right-hand side.</param>
    /// <returns>True, if both instances are not equal. False, otherwise.</returns>
    public static bool operator !=(PointValue lhs, PointValue rhs) => !(lhs == rhs);

}

/// <summary>
/// An immutable result tagged by CellType. Only the field matching the type carries meaning; the
/// other fields keep their defaults of 0, false or null.
/// </summary>
internal sealed class CellValue2
{
    private readonly CellType cellType;
    private readonly double number;
    private readonly bool truth;
    private readonly string text;
    private readonly int errorCode;

    private CellValue2(CellType cellType, double value, bool truth, string str, int code)
    {
        this.cellType = cellType;
        number = value;
        this.truth = truth;
        text = str;
        errorCode = code;
    }

    public CellValue2(double value)
        : this(CellType.Numeric, value, false, null, 0)
    {
    }

    public CellValue2(string  str)
        : this(CellType.String, 0d, false, str, 0)
    {
    }

    /// <summary>
    /// The two Boolean results are shared instances, and FromBool returns them instead of
    /// allocating.
    /// </summary>
    public static readonly CellValue2 True = new CellValue2(CellType.Boolean, 0d, true, null, 0);

    public static readonly CellValue2 False = new CellValue2(CellType.Boolean, 0d, false, null, 0);

    public static CellValue2 FromBool(bool truth)
    {
        return truth ? True : False;
    }

    public static CellValue2 FromError(int code)
    {
        return new CellValue2(CellType.Error, 0d, false, null, code);
    }

    public bool GetBool() => truth;

    public double GetNumber() => number;

    public string GetText() => text;

    public CellType GetCellType() => cellType;

    /// <summary>
    /// The cast keeps only the low 8 bits under the default unchecked context; for example, 300
    /// becomes 44.
    /// </summary>
    public sbyte GetErrorByte() => (sbyte)errorCode;

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(64);
        stringBuilder.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
        stringBuilder.Append(FormatValue());
        stringBuilder.Append(']');
        return stringBuilder.ToString();
    }

    public string FormatValue()
    {
        // String values are wrapped in the same label on both sides. A cell type with no case here
        // falls through to its name wrapped in labels.
        switch (cellType)
        {
            case CellType.Numeric:
                return number.ToString(CultureInfo.InvariantCulture);
            case CellType.String:
                return StringTable.GetLabel(-535720286) + text + StringTable.GetLabel(-535720286);
            case CellType.Boolean:
                if (!truth) return StringTable.GetLabel(-535726731); return StringTable.GetLabel(-535675958);
            case CellType.Error:
                return ErrorValue.GetText(errorCode);
        }
        return StringTable.GetLabel(-535818530) + cellType.ToString() + StringTable.GetLabel(-535745726);
    }
}

/// <summary>
/// A vector of exactly three doubles. Positions outside 0 to 2 read as NaN instead of throwing.
/// </summary>
internal sealed class Vector3Value2 : DoubleVector
{
    private readonly double x;

    private readonly double y;

    private readonly double z;

    internal Vector3Value2(double x, double y, double z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public override int GetCount() => 3;

    protected override double GetValue(int index)
    {
        switch (index)
        {
            case 0:
                return x;
            case 1:
                return y;
            case 2:
                return z;
            default:
                return double.NaN;
        }
    }

    /// <summary>
    /// Vectors of the same type compare their fields directly. Other vectors are read through their
    /// indexer at positions 0, 1 and 2, so any entries beyond the third are not compared.
    /// </summary>
    protected internal override bool EqualsCore(DoubleVector other)
    {
        if (other is Vector3Value2 otherCoords)
        {
            return Comparers.DoubleComparer.Equals(x, otherCoords.x) &&
                   Comparers.DoubleComparer.Equals(y, otherCoords.y) && 
                   Comparers.DoubleComparer.Equals(z, otherCoords.z);
        }
        return Comparers.DoubleComparer.Equals(x, other[0]) &&
               Comparers.DoubleComparer.Equals(y, other[1]) &&
               Comparers.DoubleComparer.Equals(z, other[2]);
    }

    /// <summary>
    /// Hashes through the same comparer that EqualsCore uses, so hashes stay consistent with that
    /// equality.
    /// </summary>
    public override void CombineHash(ref HashBuilder hash)
    {
        hash.Add(Comparers.DoubleComparer.GetHashCode(x));
        hash.Add(Comparers.DoubleComparer.GetHashCode(y));
        hash.Add(Comparers.DoubleComparer.GetHashCode(z));
    }
}


/// <summary>
/// A source whose URI comes from resolving a subclass-supplied resource path through the key.
/// </summary>
internal abstract class ResourceBackedSource  : StreamSource2
{


    protected readonly ApplicationInfo source;

    protected readonly ResourceKey key;

    private Uri uri;

    protected ResourceBackedSource(ApplicationInfo tracker, ResourceKey resolver)
        : base()
    {
        source = tracker;
        key = resolver;
    }

    protected abstract string GetResourcePath();

    internal sealed override Uri GetUri()
    {
        // Computed once and cached, so later changes to what GetResourcePath returns are not seen.
        return uri ?? (uri = UriFactory.Create(key.Resolve(GetResourcePath())));
    }

    /// <summary>
    /// Looks up the entry for the key and returns the file's UTC write time only if its location
    /// parses as a file URI. A missing entry gives a null location, which Uri.TryCreate rejects;
    /// that case, and a non-file URI, both return the minimum DateTime converted to UTC.
    /// </summary>
    internal override DateTime GetLastModified()
    {
        if (!Uri.TryCreate(source.FindEntry(key, null)?.GetLocation(), UriKind.RelativeOrAbsolute, out var resolvedTargetUri) || !resolvedTargetUri.IsFile)
        {
            return DateTime.MinValue.ToUniversalTime();
        }

        return File.GetLastWriteTimeUtc(resolvedTargetUri.LocalPath);
    }
}



/// <summary>
/// Lays out, measures and draws the horizontal value axis. BuildLayout returns a new axis context,
/// while the other methods read the model's HorizontalAxis.
/// </summary>
internal class AxisRenderer2 : BarPlotter
{
    internal AxisRenderer2(ChartContext2 controller)
        : base(controller)
    {
    }

    internal override ChartElement BuildLayout()
    {
        AxisContext plotXAxis = new AxisContext();
        plotXAxis.Definition = ResolveHost().GetChart().GetAxisDefinition();

        // Runs before the definition check, so the range and tick lengths are set even when the
        // chart has no axis definition.
        InitializeRange(plotXAxis);

        if (plotXAxis.Definition != null)
        {
            var axisVisualizer = (ChartModel2)ResolveHost().GetModel();

            ApplyLabelSettings(plotXAxis, axisVisualizer.GetLabelSettings());
            BuildLabelInfo(plotXAxis, axisVisualizer.GetLabelLayout());

            AxisRenderer4.ResolveBounds(plotXAxis);
            AxisRenderer4.ResolveMarginBounds(plotXAxis);
        }

        return plotXAxis;
    }

    /// <summary>
    /// Adjusts the extent only for a visible axis with rotated labels. It reads MarginTop (the
    /// widest label) and MarginRight (the label height) set by MeasureLayout, so it must run after
    /// that method.
    /// </summary>
    public void UpdateOffset()
    {
        AxisContext plotXAxis = ((ChartModel2)ResolveHost().GetModel()).HorizontalAxis;

        if (plotXAxis.Definition == null || !plotXAxis.Definition.IsVisible())
        {
            return;
        }

        if (plotXAxis.Definition.GetTextProperties().GetRotation() != 0)
        {
            plotXAxis.LabelAngle = plotXAxis.Definition.GetTextProperties().GetRotation();
            // Example with offset 5, rotated height 20 and MarginRight 10: an overlay label gives
            // max(5, 25) = 25; otherwise the extent is 5 + 25 = 30.
            ImageSize cy = GetRotatedBounds(plotXAxis.MarginTop, plotXAxis.MarginRight, plotXAxis.LabelAngle);

            // An overlay label keeps the larger of its offset and the rotated height, rather than
            // adding them. Without LabelInfo no offset is added.
            if (plotXAxis.LabelInfo != null && plotXAxis.LabelInfo.Placement.IsOverlay())
                plotXAxis.SetExtent(Math.Max(plotXAxis.LabelInfo.GetOffset(), cy.GetHeight() + plotXAxis.MarginRight / 2d));
            else
                plotXAxis.SetExtent((plotXAxis.LabelInfo != null ? plotXAxis.LabelInfo.GetOffset() : 0d) + cy.GetHeight() + plotXAxis.MarginRight / 2d);
        }
    }

    /// <summary>
    /// Sums the label widths over all major ticks and keeps the tallest height and the widest
    /// label. For widths 20, 30 and 25, height 10 and TickLengthX 2.9, this gives MarginLeft 75,
    /// MarginTop 30, MarginRight 10 and a height of 10 + 4.35 = 14.35. The non-overlay extent is
    /// then the title height + 14.35 + 2.9. A hidden axis keeps zero totals, so its extent is the
    /// title height plus TickLengthX.
    /// </summary>
    internal override void MeasureLayout()
    {
        AxisContext plotXAxis = ((ChartModel2)ResolveHost().GetModel()).HorizontalAxis;

        if (plotXAxis.Definition != null)
        {
            double maxLabelWidth, start, end, majorInterval;
            ILabelFormatter formatter;
            string text;
            ImageSize titleSize = MeasureLabel(plotXAxis);
            ImageSize labelSize, totalSize;
            totalSize = default(ImageSize);
            labelSize = default(ImageSize);
            maxLabelWidth = 0d;

            if (plotXAxis.Definition.IsVisible())
            {
                start = plotXAxis.GetStartValue();
                end = plotXAxis.GetEndValue();
                majorInterval = plotXAxis.GetMajorStep().GetInterval();
                formatter = plotXAxis.Definition.GetNumberFormat().CreateFormatter();

                foreach (double value in plotXAxis.GetMajorStep().GetTicks(start, end, 0))
                {
                    text = formatter.Format(plotXAxis.GetMajorStep().Transform(value), plotXAxis.LabelText, plotXAxis.HasCustomScale());
                    MeasureText(text, plotXAxis.LabelStyle, out labelSize);
                    totalSize.SetWidth(totalSize.GetWidth() + labelSize.GetWidth());
                    totalSize.SetHeight(Math.Max(labelSize.GetHeight(), totalSize.GetHeight()));
                    maxLabelWidth = Math.Max(maxLabelWidth, labelSize.GetWidth());

                    // At the first tick the running width is just that label's width, so LayoutY
                    // becomes half of it.
                    if (value == start && plotXAxis.Definition.HasPadding())
                    {
                        plotXAxis.LayoutY = totalSize.GetWidth() / 2d;
                    }

                    // Reassigned on every tick that meets the condition, so the last such tick
                    // decides LayoutWidth, as half the running total at that point.
                    if (value + end > majorInterval && plotXAxis.Definition.HasPadding())
                    {
                        plotXAxis.LayoutWidth = totalSize.GetWidth() / 2d;
                    }
                }

                plotXAxis.MarginRight = totalSize.GetHeight();
                totalSize.SetHeight(totalSize.GetHeight() + plotXAxis.TickLengthX * 1.5);
            }

            plotXAxis.MarginLeft = totalSize.GetWidth();
            plotXAxis.MarginTop = maxLabelWidth;
            if (plotXAxis.LabelInfo != null && plotXAxis.LabelInfo.Placement.IsOverlay())
            {
                plotXAxis.SetExtent(Math.Max(titleSize.GetHeight(), totalSize.GetHeight() + plotXAxis.TickLengthX));
            }
            else
                plotXAxis.SetExtent(titleSize.GetHeight() + totalSize.GetHeight() + plotXAxis.TickLengthX);

            // Holds the size of the last label measured, or the default size when the axis is
            // hidden or has no ticks.
            plotXAxis.LabelSize = labelSize;
        }
    }

    /// <summary>
    /// Requires a non-null Definition on the horizontal axis, since it is read without a check.
    /// Tick marks, labels and the axis line are drawn only for a visible axis.
    /// </summary>
    internal override void Render(DrawingContext2 context)
    {
        AxisContext plotXAxis = ((ChartModel2)ResolveHost().GetModel()).HorizontalAxis;
        Vector2[] gr;
        float start, end, tick;
        Vector2 position;
        AxisContext crossAxis = ((ChartModel2)ResolveHost().GetModel()).VerticalAxis;

        if (plotXAxis.Definition.IsVisible())
        {
            start = (float)plotXAxis.GetStartValue();
            end = (float)plotXAxis.GetEndValue();
            Shape labelShape;
            float minorStep = (float)plotXAxis.GetMinorStep().GetInterval();
            float majorTop, majorBottom, minorTop, minorBottom;
            ILabelFormatter formatter;
            double scaledValue, adjustedValue;
            string text;
            double labelY;
            LabelAnchor anchor;
            Matrix3x2 trafoMatrix = Matrix3x2.Identity;

            // Shifts by the start, scales by the width over the value span, then moves to the
            // axis's left edge. Taking the steps in the order listed, with start 0, end 10, width
            // 200 and left 50, the value 5 lands at x = 150.
            MatrixOps.Translate(ref trafoMatrix, -start, -plotXAxis.GetBaseline());
            MatrixOps.Scale(ref trafoMatrix, plotXAxis.Shape.GetWidth() / (end - start), 1d);
            MatrixOps.Offset(ref trafoMatrix, plotXAxis.GetLeft(), plotXAxis.GetBaseline());

            majorTop = majorBottom = minorTop = minorBottom = 0f;

            ComputeLabelOffsets(plotXAxis, true, ref majorTop, ref majorBottom, ref minorTop, ref minorBottom);

            gr = new Vector2[2];

            if (plotXAxis.StartOverlap != default && !plotXAxis.ScaleBounds.IsEmpty())
            {
                // Minor ticks need StartOverlap to be set and a non-empty stroke. The 1e-06 slack
                // keeps the end tick despite float rounding in the repeated additions.
                for (tick = start; tick <= end + 1e-06; tick += minorStep)
                {
                    gr[0].X = tick;
                    gr[0].Y = minorTop;
                    gr[1].X = tick;
                    gr[1].Y = minorBottom;
                    MatrixOps.Transform(in trafoMatrix, gr);

                    context.DrawLine(plotXAxis.ScaleBounds, gr[0], gr[1]);
                }
            }

            formatter = plotXAxis.Definition.GetNumberFormat().CreateFormatter();

            foreach (double value in plotXAxis.GetMajorStep().GetTicks(start, end, 0))
            {
                // For a reversed axis, the label text comes from end minus value; for example,
                // with start 0 and end 10 the tick at 2 is labelled 8, while its position still
                // uses value.
                scaledValue = end - value;

                adjustedValue = !plotXAxis.Definition.IsReversed() ? value : scaledValue;

                text = formatter.Format(plotXAxis.GetMajorStep().Transform(adjustedValue), plotXAxis.LabelText, plotXAxis.HasCustomScale(), out Brush3 _);

                labelShape = MeasureText(text, plotXAxis.LabelStyle.WithFont(plotXAxis.LabelFont), out ImageSize labelSize);

                // Major tick marks are drawn only when EndOverlap is set, and the measured label
                // height grows by 1.5 tick lengths in that case.
                if (plotXAxis.EndOverlap != default)
                {
                    labelSize.SetHeight(labelSize.GetHeight() + 1.5 * plotXAxis.TickLengthX);

                    if (!plotXAxis.ScaleBounds.IsEmpty())
                    {
                        gr[0].X = (float)value;
                        gr[0].Y = majorTop;
                        gr[1].X = (float)value;
                        gr[1].Y = majorBottom;
                        MatrixOps.Transform(in trafoMatrix, gr);
                        context.DrawLine(plotXAxis.ScaleBounds, gr[0], gr[1]);
                    }
                }

                if (labelShape != null && plotXAxis.Definition.GetTextProperties().IsLabelVisible())
                {
                    // When the vertical axis is reversed, the label also moves down by the label
                    // info offset, so LabelInfo must be non-null then.
                    labelY = !crossAxis.Definition.IsReversed()
                        ? plotXAxis.GetBaseline() + 1.25 * plotXAxis.TickLengthX
                        : plotXAxis.GetBaseline() + plotXAxis.LabelInfo.GetOffset() + 1.25 * plotXAxis.TickLengthX;

                    position = PointFactory.Create(value, labelY);
                    position = MatrixOps.Transform(in trafoMatrix, in position);

                    // Unrotated labels are centred by shifting them left by half their width, for
                    // example 20 for a width of 40. Negative angles shift by the full width and
                    // anchor Far; positive angles shift nothing and anchor Near.
                    anchor = plotXAxis.LabelAngle == 0 ? LabelAnchor.Center : plotXAxis.LabelAngle > 0 ? LabelAnchor.Near : LabelAnchor.Far;
                    position.X -= (float)(plotXAxis.LabelAngle == 0 ? labelSize.GetWidth() / 2d : plotXAxis.LabelAngle < 0 ? labelSize.GetWidth() : 0d);

                    DrawRotatedLabel(context, labelShape, plotXAxis.LabelAngle, position.X, position.Y, anchor, LabelAnchor.Center, null, null);
                }
            }


            // The axis line is skipped when the bound kind is Maximum. With EndOverlap set, each
            // end extends by half the stroke thickness, for example 1 for a thickness of 2.
            if (!plotXAxis.ScaleBounds.IsEmpty() && plotXAxis.Definition.GetBoundKind() != AxisBoundKind.Maximum)
            {

                gr[0].X = start;
                gr[0].Y = (float)plotXAxis.GetBaseline();

                gr[1].X = end;
                gr[1].Y = (float)plotXAxis.GetBaseline();
                MatrixOps.Transform(in trafoMatrix, gr);
                
                if (plotXAxis.EndOverlap != default)
                {
                    gr[0].X -= (float)plotXAxis.ScaleBounds.GetThickness() / 2f;
                    gr[1].X += (float)plotXAxis.ScaleBounds.GetThickness() / 2f;
                }


                context.DrawLine(plotXAxis.ScaleBounds, gr[0], gr[1]);

            }
        }

        // Called whether or not the axis is visible.
        PlaceLabel(context, plotXAxis, crossAxis);
    }



    /// <summary>
    /// Tick lengths are fixed here, after the range is laid out; MeasureLayout and Render derive
    /// label spacing and extent from TickLengthX.
    /// </summary>
    private void InitializeRange(AxisContext a)
    {
        double min, max;
        GetValueRange(a, out min, out max);
        LayoutRange(a, min, max);
        a.TickLengthX = 2.9;
        a.TickLengthY = 2.4;
    }

    /// <summary>
    /// Scans every marker of every series and ignores NaN values. With no usable values, min stays
    /// double.MaxValue and max stays double.MinValue, and these reach LayoutRange unchanged.
    /// </summary>
    protected virtual void GetValueRange(AxisContext plotXAxis, out double min, out double max)
    {
        min = double.MaxValue;
        max = double.MinValue;
        foreach (SeriesState stats in ResolveHost().GetChart().GetSeries())
        {
            foreach (DataPoint2 count in stats.GetMarkers())
            {
                if (!double.IsNaN(count.GetValue()))
                {
                    min = Math.Min(min, count.GetValue());
                    max = Math.Max(max, count.GetValue());
                }
            }
        }
    }
}
