#pragma warning disable IDE1006, CA1401, SYSLIB1054
#nullable enable

internal static class WorkbookSheets
{
    /// <summary>
    /// A document module matches the workbook first, then each worksheet, by code name. Anything
    /// else, including a document module with no match, gets a new item named after the module.
    /// </summary>
    internal static NamedItem FindSheetByCodeName(GemBox.Spreadsheet.ExcelFile workbook, fuo.fut module)
    {
        if (module.__n72a5ae8c3eb589da7b13d897() == SourceKind.Document)
        {
            if (workbook.CodeName == module.bdov())
                return workbook.crkk();
            foreach (GemBox.Spreadsheet.ExcelWorksheet worksheet in workbook.Worksheets)
            {
                if (worksheet.CodeName == module.bdov())
                    return worksheet.derp;
            }
        }
        NamedItem item = new NamedItem();
        item.adey(module.bdov());
        return item;
    }
    public static void SetVbaProject(GemBox.Spreadsheet.ExcelFile workbook, System.IO.Stream stream)
    {
        // Reads the whole stream into memory and attaches it to the workbook as its macro project.
        workbook.crkj(new GemBox.Spreadsheet.Vba.VbaProject(workbook, StreamExtensions5.ToByteArray(stream)));
    }
}

internal class ColumnLayout : ChartElement
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double width;
    internal Pen BorderPen;
    internal Brush3 Fill;
    internal ClipRegion Bounds;
    public ColumnLayout(double width)
    {
        this.width = width;
    }
    public double GetWidth()
    {
        return width;
    }
    /// <summary>
    /// NaN width marks a column with no width set.
    /// </summary>
    public bool IsUnset()
    {
        return double.IsNaN(width);
    }
}

internal struct CellLayout
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GraphicsState3 state;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Row;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly int Column;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LayoutItem item;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public readonly bool IsDerived;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Mark;
    public CellLayout(GraphicsState3 state, int row, int column, LayoutItem item, bool isDerived)
    {
        this.state = state;
        this.Row = row;
        this.Column = column;
        this.item = item;
        this.IsDerived = isDerived;
        this.Mark = 0;
    }
    public CellLayout(GraphicsState3 state, int row, int column, LayoutItem item) : this(state, row, column, item, false)
    {
    }
    /// <summary>
    /// Negative row or column marks a placeholder layout. ToString prints a separate label for it.
    /// </summary>
    public bool IsInvalid()
    {
        return Row < 0 || Column < 0;
    }
    public double GetHeight()
    {
        if (!HasItem())
            return 0;
        return item.wtj().bpvg().__nc0b8d37c6f2aec5ff772d7c5();
    }
    public double GetWidth()
    {
        if (!HasItem())
            return 0;
        return item.axmp().bstd();
    }
    public EditorContext GetTransform()
    {
        if (!HasItem())
            return null;
        return item.wtj().bpvg();
    }
    public bool IsOverflowing()
    {
        return HasItem() && GetWidth() > GetTransform().__n8f46ca9a91c880aa6d72f76f();
    }
    public bool HasVisibleText()
    {
        return HasText() && !HasOffset();
    }
    public TextAlignment GetAlignment()
    {
        if (!HasItem())
            return TextAlignment.Left;
        return item.axmn().ntk().aqtl();
    }
    public Brush3 GetContainer()
    {
        return state.GetShadow();
    }
    /// <summary>
    /// Returns the first entry as a picture only when there is at least one entry and it is an hdb;
    /// otherwise null.
    /// </summary>
    public hdb GetPicture()
    {
        if (item == null)
            return null;
        if (item.axmp().bssv() <= 0)
            return null;
        return item.axmp().bssy().apqa as hdb;
    }
    private bool HasOffset()
    {
        return Row != 0 || Column != 0;
    }
    private bool HasItem()
    {
        return item != null;
    }
    private bool HasText()
    {
        // A missing item counts as having text. HasVisibleText also needs the cell to be at offset
        // (0,0).
        return item == null || item.axmn().ntk().aquc() != null;
    }
    private bool CanOverflow()
    {
        if (HasItem() && !HasOffset())
        {
            CellFormat format = item.axmn().ntk();
            return !format.aqtr() && !format.aqtv();
        }
        return false;
    }
    private VerticalAlignment4 GetVerticalAlignment()
    {
        return state.GetFill();
    }
    /// <summary>
    /// Copies made here are always marked derived.
    /// </summary>
    public CellLayout WithRow(int row)
    {
        return new CellLayout(state, row, Column, item, true);
    }
    public CellLayout WithRow(int row, LayoutItem newItem)
    {
        return new CellLayout(state, row, Column, newItem, true);
    }
    public BorderEdge GetCellStyle(BorderSide side)
    {
        // A side counts as having a border only when the edge is non-empty, has non-zero width and
        // has no borj colour. Anything else is reported as unset.
        BorderEdge edge = state.HasFilters() ? state.GetFilters()[side] : BorderEdge.unset;
        if (!edge.IsEmpty() && edge.GetWidth() != 0 && !edge.GetColor().borj())
            return edge;
        return BorderEdge.unset;
    }
    public void SetCellStyle(BorderSide side, BorderEdge edge)
    {
        // An empty edge is not stored when no filters exist yet, so clearing a side does not
        // create the filter storage.
        if (edge.IsEmpty() && !state.HasFilters())
            return;
        state.GetFilters()[side] = edge;
    }
    public bool TryGetOverflowWidth(double available, out double required)
    {
        // Only a cell at offset (0,0) with an item, whose format turns off neither aqtr nor aqtv,
        // can spill into neighbouring cells.
        if (CanOverflow())
        {
            CellFormat format = item.axmn().ntk();
            // Width needed to show the content without clipping: the content width plus 3.75 of
            // horizontal padding (1.875 on each side), the two format margins and the icon width,
            // if any. For example, width 50, margins 2 and 3 and icon 16 give 74.75. The result is
            // true only when this exceeds the available width.
            required = GetWidth() + 3.75 + format.aqth() + format.aqtj() + (state.GetLayout()?.Maximum() ?? 0);
            return required > available;
        }
        required = 0;
        return false;
    }
    /// <summary>
    /// Places the content box inside the cell. Left is inset by 1.875 plus the icon width, and
    /// width is reduced by 3.75 but never below 0, so a cell 3 wide gives width 0.
    /// </summary>
    public ClipRegion GetAdjustedBounds(ClipRegion bounds, out bool clipped)
    {
        clipped = false;
        if (!HasItem())
            return ClipRegion.zoh;
        double height = GetHeight();
        // Content taller than the cell is top-aligned using the cell's own height, and clipped is
        // set so the caller clips it.
        if (height > bounds.zot())
        {
            clipped = true;
            return new ClipRegion(bounds.zon() + 1.875 + (state.GetLayout()?.Maximum() ?? 0), bounds.zop(), global::System.Math.Max(bounds.zor() - 3.75, 0), bounds.zot());
        }
        switch (GetVerticalAlignment())
        {
            case VerticalAlignment4.Top:
                return new ClipRegion(bounds.zon() + 1.875 + (state.GetLayout()?.Maximum() ?? 0), bounds.zop(), global::System.Math.Max(bounds.zor() - 3.75, 0), height);
            case VerticalAlignment4.Bottom:
                return new ClipRegion(bounds.zon() + 1.875 + (state.GetLayout()?.Maximum() ?? 0), bounds.zop() + bounds.zot() - height, global::System.Math.Max(bounds.zor() - 3.75, 0), height);
            case VerticalAlignment4.Center:
                return new ClipRegion(bounds.zon() + 1.875 + (state.GetLayout()?.Maximum() ?? 0), bounds.zop() + (bounds.zot() - height) / 2, global::System.Math.Max(bounds.zor() - 3.75, 0), height);
            // An alignment other than Top, Bottom or Center returns the empty region.
            default:
                return ClipRegion.zoh;
        }
    }
    public void DrawContent(DrawingContext2 context, ClipRegion bounds, RenderOptions2 options, NameRegistry names)
    {
        // The item is drawn relative to the shared transform, so the cell origin is added to it
        // first.
        if (HasItem())
        {
            EditorContext first = GetTransform();
            first.__n6c9b347fa4507696d6537e42(first.__n7fde14e6bc13069f581f134e() + bounds.zon());
            EditorContext second = GetTransform();
            second.__n20ae78ecc3316b4c4ae7388f(second.__n3e0d2b46ee5544d0a1c75fee() + bounds.zop());
            try
            {
                ElementBase.__nc4a868177b56dd1e938f8614(context, item, options, names, null, null);
            }
            finally
            {
                EditorContext third = GetTransform();
                third.__n6c9b347fa4507696d6537e42(third.__n7fde14e6bc13069f581f134e() - bounds.zon());
                EditorContext fourth = GetTransform();
                fourth.__n20ae78ecc3316b4c4ae7388f(fourth.__n3e0d2b46ee5544d0a1c75fee() - bounds.zop());
            }
        }
    }
    public void DrawImage(DrawingContext2 context, ClipRegion bounds)
    {
        RangeMeasure layout = state.GetLayout();
        if (layout == null)
            return;
        global::System.Numerics.Vector2 origin;
        // An icon taller than the cell is pinned to the top edge.
        if (layout.Span() > bounds.zot())
            origin = PointFactory.bpiv(bounds.zon() + 1.875, bounds.zop());
        else
        {
            switch (GetVerticalAlignment())
            {
                // An unknown alignment draws no icon.
                default:
                    return;
                case VerticalAlignment4.Top:
                    origin = PointFactory.bpiv(bounds.zon() + 1.875, bounds.zop());
                    break;
                case VerticalAlignment4.Bottom:
                    // The bottom-aligned icon sits one unit above the cell bottom.
                    origin = PointFactory.bpiv(bounds.zon() + 1.875, bounds.zop() + bounds.zot() - layout.Span() - 1);
                    break;
                case VerticalAlignment4.Center:
                    origin = PointFactory.bpiv(bounds.zon() + 1.875, bounds.zop() + (bounds.zot() - layout.Span()) / 2);
                    break;
            }
        }
        context.DrawImage(layout.Source(), new ClipRegion(origin, new ImageSize(layout.Minimum(), layout.Span())));
    }
    public void DrawBorder(DrawingContext2 context, ClipRegion bounds)
    {
        DataBarRule rule = state.GetBorder();
        // A data bar with zero length draws nothing.
        if (rule == null || rule.bnpp() == 0)
            return;
        // The bar area is inset by 1 on every side. rule.bnpn and rule.bnpp are fractions of this
        // inner width: with inner width 100, a start of 0.2 and a length of 0.5, the bar covers x
        // + 20 to x + 70.
        ClipRegion inner = new ClipRegion(bounds.zon() + 1, bounds.zop() + 1, bounds.zor() - 2, bounds.zot() - 2);
        // With a borj colour no outline pen is made, so the bar has fill only.
        var outline = rule.bnpt().borj() ? default : new Pen(rule.bnpt(), 0.1, LineCap3.Flat, LineJoin.Miter, 10.0, default(DashPattern));
        context.DrawRectangle(rule.bnpr(), outline, new ClipRegion(inner.zon() + rule.bnpn() * inner.zor(), inner.zop(), rule.bnpp() * inner.zor(), inner.zot()));
        // The axis line is drawn only for a non-zero axis position. It is dashed and spans the
        // full cell height, not the inset one.
        if (rule.bnpl() != 0)
        {
            double axisX = inner.zon() + rule.bnpl() * inner.zor();
            context.DrawLine(new Pen(rule.bnpv(), 0.2, LineCap3.Flat, LineJoin.Miter, 10.0, DashPatterns.bpsb[3]), PointFactory.bpiv(axisX, bounds.zop()), PointFactory.bpiv(axisX, bounds.zpe()));
        }
    }
    public override string ToString()
    {
        return string.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535804944), IsInvalid() ? StringTable.GetLabel(-535805181) : state != null ? state.DrawingExtensions().ToString() : StringTable.GetLabel(-535805162), Row, Column);
    }
}

internal sealed class ImageCodecFactory : PredictorBase
{
    public ImageCodecFactory(int bytesPerPixel, bool useAlpha, int rowBytes) : base(bytesPerPixel, useAlpha, rowBytes)
    {
    }
    public override IQuantizer<TPixel> CreateEncoder<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions options)
    {
        // Passes the predictor settings stored in the base class to each new encoder.
        return new bnm<TPixel>(configuration, base.GetBytesPerPixel(), base.GetUseAlpha(), base.GetRowBytes(), frame, options);
    }
}

/// <summary>
/// Represents a ratio of two 32-bit integers.
/// </summary>
internal readonly struct Fraction : global::System.IEquatable<Fraction>
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int numerator;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int denominator;
    /// <summary>
    /// Initializes a new instance of the <see cref="Fraction" /> structure with a denominator of one.
    /// </summary>
    /// <param name="numerator">The numerator of this <see cref="Fraction" />.</param>
    public Fraction(int numerator) : this(numerator, 1)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Fraction" /> structure reducing to lowest form.
    /// </summary>
    /// <param name="numerator">The numerator of this <see cref="Fraction" />.</param>
    /// <param name="denominator">The denominator of this <see cref="Fraction" />.</param>
    public Fraction(int numerator, int denominator) : this(numerator, denominator, reduce: true)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Fraction" /> structure.
    /// <para>An optional argument allows to reduce to lowest form.</para>
    /// </summary>
    /// <param name="numerator">The numerator of this <see cref="Fraction" />.</param>
    /// <param name="denominator">The denominator of this <see cref="Fraction" />.</param>
    /// <param name="reduce">Represents whether this <see cref="Fraction" /> should be reduced to lowest form.</param>
    public Fraction(int numerator, int denominator, bool reduce)
    {
        if (reduce)
        {
            // The reduced parts are cast back to int.
            flh reduced = new flh(numerator, denominator).bbko();
            this.numerator = (int)reduced.bbke();
            this.denominator = (int)reduced.bbkf();
        }
        else
        {
            this.numerator = numerator;
            this.denominator = denominator;
        }
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Fraction" /> structure using a double value without reducing it.
    /// </summary>
    /// <param name="value">The double value to convert to ratio.</param>
    public Fraction(double value) : this(value, false)
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Fraction" /> structure using a double value.
    /// <para>An optional argument allows to reduce to lowest form.</para>
    /// </summary>
    /// <param name="value">The double value to convert to ratio.</param>
    /// <param name="reduce">Represents whether this <see cref="Fraction" /> should be reduced to lowest form.</param>
    public Fraction(double value, bool reduce)
    {
        // Conversion from double reduces only on request; the single-argument constructor and
        // Create(double) do not.
        flh converted = flh.bbkm(value, reduce);
        numerator = (int)converted.bbke();
        denominator = (int)converted.bbkf();
    }
    /// <summary>
    /// Gets a value that represents the numerator of this <see cref="Fraction" />.
    /// </summary>
    /// <value>A value that represents the numerator of this <see cref="Fraction" />.</value>
    public int GetNumerator()
    {
        return numerator;
    }
    /// <summary>
    /// Gets a value that represents the denominator of this <see cref="Fraction" />.
    /// </summary>
    /// <value>A value that represents the denominator of this <see cref="Fraction" />.</value>
    public int GetDenominator()
    {
        return denominator;
    }
    /// <summary>
    /// A value indicating whether one <see cref="Fraction" /> is equal to another <see cref="Fraction" />.
    /// </summary>
    /// <param name="left">The <see cref="Fraction" /> instance on the left side of the equality operation.</param>
    /// <param name="right">The <see cref="Fraction" /> instance on the right side of the equality operation.</param>
    /// <returns>A value indicating whether one <see cref="Fraction" /> is equal to another <see cref="Fraction" />.</returns>
    public static bool operator ==(Fraction left, Fraction right)
    {
        return left.Equals(right);
    }
    /// <summary>
    /// A value indicating whether one <see cref="Fraction" /> is not equal to another <see cref="Fraction" />.
    /// </summary>
    /// <param name="left">The <see cref="Fraction" /> instance on the left side of the inequality operation.</param>
    /// <param name="right">The <see cref="Fraction" /> instance on the right side of the inequality operation.</param>
    /// <returns>A value indicating whether one <see cref="Fraction" /> is not equal to another <see cref="Fraction" />.</returns>
    public static bool operator !=(Fraction left, Fraction right)
    {
        return !left.Equals(right);
    }
    /// <summary>
    /// Converts double value to <see cref="Fraction" /> without reducing it.
    /// Equivalent to <c>new Fraction(double value)</c>.
    /// </summary>
    /// <param name="value">A double number to convert to ratio.</param>
    /// <returns>A instance of the <see cref="Fraction" /> structure with the converted double value.</returns>
    public static Fraction Create(double value)
    {
        return new Fraction(value, false);
    }
    /// <summary>
    /// Converts double value to <see cref="Fraction" />.
    /// Equivalent to <c>new Fraction(double value, bool reduce)</c>.
    /// </summary>
    /// <param name="value">A double number to convert to ratio.</param>
    /// <param name="reduce">Represents whether this <see cref="Fraction" /> should be reduced to lowest form.</param>
    /// <returns>A instance of the <see cref="Fraction" /> structure with the converted double value.</returns>
    public static Fraction Create(double value, bool reduce)
    {
        return new Fraction(value, reduce);
    }
    /// <summary>
    /// Returns a value that indicates whether this <see cref="Fraction" /> instance is equal to a specified <see cref="object"/>.
    /// </summary>
    /// <param name="other">An <see cref="object"/> to compare with this <see cref="Fraction" />.</param>
    /// <returns>true if obj has the same value as this <see cref="Fraction" />; otherwise, false.</returns>
    public override bool Equals(object other)
    {
        if (other is Fraction cast)
            return Equals(cast);
        return false;
    }
    /// <summary>
    /// Returns a value that indicates whether this <see cref="Fraction" /> instance is equal to a specified <see cref="Fraction" />.
    /// </summary>
    /// <param name="other">An <see cref="Fraction" /> to compare with this <see cref="Fraction" />.</param>
    /// <returns>true if obj has the same value as this <see cref="Fraction" />; otherwise, false.</returns>
    public bool Equals(Fraction other)
    {
        // Equality and hashing both build flh from the stored parts, so they always agree.
        flh current = new flh(GetNumerator(), GetDenominator());
        flh compared = new flh(other.GetNumerator(), other.GetDenominator());
        return current.Equals(compared);
    }
    /// <summary>
    /// Return 32-bit signed integer hash code for this <see cref="Fraction" />.
    /// </summary>
    /// <returns>The 32-bit signed integer hash code for this <see cref="Fraction" />.</returns>
    public override int GetHashCode()
    {
        flh current = new flh(GetNumerator(), GetDenominator());
        return current.GetHashCode();
    }
    /// <summary>
    /// Gets a double representation of this <see cref="Fraction" />.
    /// </summary>
    /// <returns>A double representation of the <see cref="Fraction" /> structure that results from dividing the stored <c>numerator</c> by stored <c>denominator</c>.</returns>
    public double GetAspectRatio()
    {
        // A zero denominator gives infinity or NaN here instead of throwing.
        return (double)GetNumerator() / (double)GetDenominator();
    }
    /// <summary>
    /// Creates and returns a string representation of the current <see cref="Fraction" />.
    /// Equivalent to <c>Format(CultureInfo.InvariantCulture)</c>
    /// </summary>
    /// <returns>A string representation of the value of the current <see cref="Fraction" />.</returns>
    public override string ToString()
    {
        return Format(global::System.Globalization.CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Creates and returns a string representation of the current <see cref="Fraction" />.
    /// </summary>
    /// <param name="provider">An object that supplies culture-specific formatting information.</param>
    /// <returns>A string representation of the value of the current <see cref="Fraction" />.</returns>
    public string Format(global::System.IFormatProvider provider)
    {
        flh current = new flh(GetNumerator(), GetDenominator());
        return current.bbkl(provider);
    }
}

internal struct StrokeStyle
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Brush brush;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float thickness;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly global::System.Numerics.Matrix3x2 dashTransform;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[] dashPattern;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private float dashOffset;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private Style2 startCap;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private DrawMode endCap;
    public StrokeStyle(float width) : this(ColorValue3.cibu, width)
    {
    }
    public StrokeStyle(ColorValue3 color, float width) : this(color, width, (float[])null)
    {
    }
    public StrokeStyle(ColorValue3 color, float width, float[] dashPattern) : this(new ItemWrapper(color), width, dashPattern)
    {
    }
    public StrokeStyle(Brush paint, float width, float[] dashPattern)
    {
        this.brush = paint;
        this.thickness = width;
        // Without an explicit transform, dashes are not transformed.
        this.dashTransform = global::System.Numerics.Matrix3x2.Identity;
        this.dashPattern = dashPattern;
        // The width is checked against 0 after the fields are assigned. The constructor then sets
        // start cap Square and end cap Butt, whereas a default struct keeps the default enum
        // values.
        Guard.rqd(width, 0, StringTable.GetLabel(-535607781));
        SetStartCap(Style2.Square);
        SetEndCap(DrawMode.Butt);
    }
    public StrokeStyle(Brush paint, float width, global::System.Numerics.Matrix3x2 dashTransform, float[] dashPattern)
    {
        this.brush = paint;
        this.thickness = width;
        this.dashTransform = dashTransform;
        this.dashPattern = dashPattern;
        Guard.rqd(width, 0, StringTable.GetLabel(-535607781));
        SetStartCap(Style2.Square);
        SetEndCap(DrawMode.Butt);
    }
    /// <summary>
    /// Gets a <see cref="Brush" /> value that defines the fill of this <see cref="StrokeStyle" />.
    /// </summary>
    /// <value>A <see cref="Brush" /> value that defines the fill of this <see cref="StrokeStyle" />.</value>
    public readonly Brush GetBrush()
    {
        return brush;
    }
    /// <summary>
    /// Gets a float value that defines the width of this <see cref="StrokeStyle" />.
    /// </summary>
    /// <value>A float value that defines the width of this <see cref="StrokeStyle" />.</value>
    public readonly float GetThickness()
    {
        return thickness;
    }
    /// <summary>
    /// Gets a <see cref="global::System.Numerics.Matrix3x2" /> value that applies a transformation on the dash pattern.
    /// </summary>
    /// <value>A <see cref="global::System.Numerics.Matrix3x2" /> value that applies a transformation on the dash pattern.</value>
    public readonly global::System.Numerics.Matrix3x2 GetTransform()
    {
        return dashTransform;
    }
    /// <summary>
    /// Gets an array of float values that describe the pattern of dashes and gaps that are used to outline this <see cref="StrokeStyle" />.
    /// </summary>
    /// <value>An array of float values that describe the pattern of dashes and gaps that are used to outline this <see cref="StrokeStyle" />.</value>
    public readonly float[] GetDashPattern()
    {
        return dashPattern;
    }
    /// <summary>
    /// Gets a value that specifies the distance into the dash pattern, defined by <see cref="GetDashPattern()" />, to start the dash.
    /// </summary>
    /// <value>A value that specifies the distance into the dash pattern, defined by <see cref="GetDashPattern()" />, to start the dash.</value>
    public readonly float GetDashOffset()
    {
        return dashOffset;
    }
    /// <summary>
    /// Sets a value that specifies the distance into the dash pattern, defined by <see cref="GetDashPattern()" />, to start the dash.
    /// </summary>
    /// <value>A value that specifies the distance into the dash pattern, defined by <see cref="GetDashPattern()" />, to start the dash.</value>
    public void SetDashOffset(float value)
    {
        dashOffset = value;
    }
    /// <summary>
    /// Gets a <see cref="Style2" /> value that specifies how to cap the start of a line.
    /// </summary>
    /// <value>A <see cref="Style2" /> value that specifies how to cap the start of a line.</value>
    public readonly Style2 GetStartCap()
    {
        return startCap;
    }
    /// <summary>
    /// Sets a <see cref="Style2" /> value that specifies how to cap the start of a line.
    /// </summary>
    /// <value>A <see cref="Style2" /> value that specifies how to cap the start of a line.</value>
    public void SetStartCap(Style2 value)
    {
        startCap = value;
    }
    /// <summary>
    /// Gets a <see cref="DrawMode" /> value that specifies how this <see cref="StrokeStyle" /> caps the ends of a dash.
    /// </summary>
    /// <value> A <see cref="DrawMode" /> value that specifies how this <see cref="StrokeStyle" /> caps the ends of a dash.</value>
    public readonly DrawMode GetEndCap()
    {
        return endCap;
    }
    /// <summary>
    /// Sets a <see cref="DrawMode" /> value that specifies how this <see cref="StrokeStyle" /> caps the ends of a dash.
    /// </summary>
    /// <value> A <see cref="DrawMode" /> value that specifies how this <see cref="StrokeStyle" /> caps the ends of a dash.</value>
    public void SetEndCap(DrawMode value)
    {
        endCap = value;
    }
}

internal struct IndexedCollection<T0>
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<T0> items;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<int> indexMap;
    public IndexedCollection(dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<T0> values, dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<int> selectors)
    {
        items = values;
        indexMap = selectors;
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<T0> Items
    {
        get
        {
            return items;
        }
    }

    public dje_z8GZEHX6RQCTDW3AM7J2WX8RMLNXUQ54S98Y8PNGN_ejd<int> GetIndexMap()
    {
        return indexMap;
    }

    public int GetCount()
    {
        return indexMap.cwww();
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    public ref T0 this[int index]
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get
        {
            // Reads go through the index map, so GetCount is the map's length, not the item count.
            // The ref return writes through to the shared items, and repeated indices alias the
            // same element.
            return ref items[indexMap[index]];
        }
    }

    public T0[] ToArray()
    {
        T0[] result = new T0[GetCount()];
        // Copies in map order, so the result can repeat or omit items.
        for (int i = 0; i < GetCount(); i++)
        {
            result[i] = this[i];
        }
        return result;
    }
}

/// <summary>
/// Checks written output against a known expected string, one piece at a time. The position only
/// moves forward; any difference throws at once.
/// </summary>
internal sealed class ExpectedTextMatcher : ContentWriter3
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string expectedText;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool skipContent;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int position;

    public ExpectedTextMatcher(dnx writer, string expectedText, bool skipContent) : base(writer)
    {
        this.expectedText = expectedText;
        this.skipContent = skipContent;
    }
    [global::System.Diagnostics.CodeAnalysis.DoesNotReturn]
    private void ThrowMismatch<T>(T expectedValue, T actualValue)
    {
        // The message shows up to 20 characters of expected text before the mismatch. At position
        // 5 it shows 5 characters, at position 50 it shows characters 30 to 49.
        int start = global::System.Math.Max(0, position - 20);
        int length = position - start;
        string context = expectedText.Substring(start, length);
        // Breaks into an attached debugger before throwing, so the mismatch can be inspected where
        // it happens.
        if (global::System.Diagnostics.Debugger.IsAttached)
            global::System.Diagnostics.Debugger.Break();
        throw new global::System.InvalidOperationException($"{StringTable.GetLabel(-535388668)}{context}{StringTable.GetLabel(-535388632)}{expectedValue}{StringTable.GetLabel(-535388581)}{actualValue}{StringTable.GetLabel(-535388596)}{position}{StringTable.GetLabel(-535388548)}");
    }
    public override ContentWriter3 __nac89cf7468fbd578bdffed49(string text)
    {
        // A fixed label is always matched first, even when the content itself is not compared.
        Expect(StringTable.GetLabel(-535388556));
        // With skipContent the text only advances the position by its length, so any content of
        // that length is accepted.
        if (skipContent)
            position += text.Length;
        else
            Expect(text);
        return this;
    }
    public override ContentWriter3 Expect(char value)
    {
        char current = expectedText[position];
        if (current != value)
            this.ThrowMismatch(current, value);
        position++;
        return this;
    }
    public override ContentWriter3 Expect(char value, int count)
    {
        for (int i = 0; i < count; i++)
            Expect(value);
        return this;
    }
    public override ContentWriter3 Expect(string text)
    {
        // Null text matches nothing and leaves the position unchanged.
        if (text == null)
            return this;
        // The span is clamped to the end of the expected text, so it cannot run past the end. If
        // the expected text ends early, the shorter span fails the comparison and the mismatch is
        // reported.
        int length = global::System.Math.Min(position + text.Length, expectedText.Length) - position;
        global::System.ReadOnlySpan<char> actual = global::System.MemoryExtensions.AsSpan(expectedText, position, length);
        if (!StringHelper.cuzw(actual, text))
            this.ThrowMismatch(actual.ToString(), text);
        // Advances by the written text's length; this equals the span length whenever the
        // comparison succeeded.
        position += text.Length;
        return this;
    }
    public override ContentWriter3 Expect(global::System.IO.Stream stream)
    {
        // Decodes as UTF-8 and leaves the caller's stream open. ReadLine strips line endings, so
        // only line contents reach qls, never the terminators.
        using (global::System.IO.StreamReader reader = new global::System.IO.StreamReader(stream, global::System.Text.Encoding.UTF8, false, 4096, true))
        {
            while (true)
            {
                string line = reader.ReadLine();
                if (line == null)
                    break;
                qls(line);
            }
            return this;
        }
    }

    public override ContentWriter3 Expect(in double value, string format)
    {
        // qls decides whether the value may be compared as a number. If not, the formatted text
        // must match character for character.
        string text = ContentWriter3.qlq(in value, format, out bool compareAsNumber);
        if (!compareAsNumber)
        {
            Expect(text);
            return this;
        }
        // Scans the expected number at the position: digits and '.', plus a '-' only as the first
        // character.
        int length = 0;
        while (true)
        {
            char current = expectedText[position + length];
            if (!char.IsDigit(current) && current != '.' && (length != 0 || current != '-'))
                break;
            length++;
        }
        global::System.ReadOnlySpan<char> actual = global::System.MemoryExtensions.AsSpan(expectedText, position, length);
        // An exact text match is accepted without parsing.
        if (!global::System.MemoryExtensions.SequenceEqual(global::System.MemoryExtensions.AsSpan(text), actual))
        {
            string found = actual.ToString();
            if (!double.TryParse(found, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out double parsed))
                this.ThrowMismatch(found, text);
            // Otherwise the numbers may differ by about 1.12% of the smaller magnitude, because
            // 10^(log10(s) - 1.95) = s * 10^-1.95. For 200 against 201 the tolerance is about
            // 2.24, so they pass. For 200 against 203 the difference of 3 is at least 2.24, so
            // they fail.
            double smaller = global::System.Math.Min(global::System.Math.Abs(value), global::System.Math.Abs(parsed));
            double tolerance = global::System.Math.Pow(10, global::System.Math.Log10(smaller) - 1.95);
            if (global::System.Math.Abs(value - parsed) >= tolerance)
                this.ThrowMismatch(found, text);
        }
        // Advances over the expected number's length, not the written text's length, so the rest
        // of the expected text stays aligned.
        position += actual.Length;
        return this;
    }
}

internal sealed class PropertyGroup : TableBase
{
    private ClassDefinition firstSection;
    private bng secondSection;
    private fny thirdSection;
    private ClassDefinition fourthSection;
    private amx fifthSection;

    public PropertyGroup()
    {
    }
    public ClassDefinition GetFirstSection()
    {
        return firstSection;
    }
    private void SetFirstSection(ClassDefinition value)
    {
        firstSection = value;
    }
    public bng GetSecondSection()
    {
        return secondSection;
    }
    private void SetSecondSection(bng value)
    {
        secondSection = value;
    }
    public fny GetThirdSection()
    {
        return thirdSection;
    }
    private void SetThirdSection(fny value)
    {
        thirdSection = value;
    }
    public ClassDefinition GetFourthSection()
    {
        return fourthSection;
    }
    private void SetFourthSection(ClassDefinition value)
    {
        fourthSection = value;
    }
    public amx GetFifthSection()
    {
        return fifthSection;
    }
    private void SetFifthSection(amx value)
    {
        fifthSection = value;
    }
    public static PropertyGroup ReadFromPackage(OpenTypeReader package)
    {
        // Returns null when the package has no such table. The table reader is disposed after
        // parsing.
        if (!package.TryGetTableReader(StringTable.GetLabel(-535605186), out ByteReader table))
            return null;

        using (table)
            return ReadFromPackage(table);
    }
    /// <summary>
    /// False only when the section is absent. Otherwise every glyph yields a value.
    /// </summary>
    public bool TryGetFirstValue(ushort glyph, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out GlyphClass? value)
    {
        value = null;
        if (GetFirstSection() == null)
            return false;
        value = (GlyphClass)GetFirstSection().__n1d1aa202893bf72ff1927718(glyph);
        return true;
    }
    public bool TryGetFourthValue(ushort glyph, [global::System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out GlyphClass? value)
    {
        value = null;
        if (GetFourthSection() == null)
            return false;
        value = (GlyphClass)GetFourthSection().__n1d1aa202893bf72ff1927718(glyph);
        return true;
    }
    /// <summary>
    /// Field order follows the binary layout and must not change. The first ushort is skipped, then
    /// the version and the first four counts are read.
    /// </summary>
    public static PropertyGroup ReadFromPackage(ByteReader reader)
    {
        reader.ReadUInt16();
        ushort fifthCount;
        ushort version = reader.ReadUInt16();
        ushort firstCount = reader.ReadUInt16();
        ushort secondCount = reader.ReadUInt16();
        ushort thirdCount = reader.ReadUInt16();
        ushort fourthCount = reader.ReadUInt16();
        fifthCount = 0;
        // Only versions 0, 2 and 3 are accepted. Version 2 adds a fifth count, and version 3 also
        // skips a 32-bit value. Any other version throws.
        switch (version)
        {
            case 0:
                break;

            case 2:
                fifthCount = reader.ReadUInt16();
                break;

            case 3:
                fifthCount = reader.ReadUInt16();
                reader.ReadUInt32();
                break;

            default:
                throw new ExpressionException($"{StringTable.GetLabel(-535605207)}{version}{StringTable.GetLabel(-535605182)}");
        }
        // A zero count leaves that section null. The sections are read in table order, so the
        // reader must reach each one in sequence.
        ClassDefinition first = firstCount == 0 ? null : ClassDefinition.cdyt(reader, firstCount);
        bng second = secondCount == 0 ? null : bng.acep(reader, secondCount);
        fny third = thirdCount == 0 ? null : fny.bcbj(reader, thirdCount);
        ClassDefinition fourth = fourthCount == 0 ? null : ClassDefinition.cdyt(reader, fourthCount);
        amx fifth = fifthCount == 0 ? null : amx.Read(reader, fifthCount);
        PropertyGroup group = new PropertyGroup();
        group.SetFirstSection(first);
        group.SetSecondSection(second);
        group.SetThirdSection(third);
        group.SetFourthSection(fourth);
        group.SetFifthSection(fifth);
        return group;
    }
}

internal abstract class VersionedBlock : BinaryRecord2
{
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private ValueResolver resolver;

    protected virtual uint __nfabdd1d84baa4d6bec49384f()
    {
        return 9452;
    }

    internal sealed override uint GetVersion()
    {
        return __nfabdd1d84baa4d6bec49384f();
    }

    internal sealed override void __n0901b397232aadef4b66a7a3(RecordReader reader, uint size)
    {
        ValueResolver value;
        // Blocks larger than the threshold (9452 unless overridden) are kept as a segment of the
        // embedded stream instead of being read into memory. Smaller ones are read now, with a
        // flag set for the two tag values.
        if (size > __nfabdd1d84baa4d6bec49384f())
            value = EmbeddedStreamSegment.Create(cgca().czjz(), __nf1c211ce6294f012cc7fa81d());
        else
            value = PayloadChunk.Read(reader, size, __nf1c211ce6294f012cc7fa81d() == 1751474532u || __nf1c211ce6294f012cc7fa81d() == 1651008868u);
        resolver = value;
    }
    internal sealed override uint ReadValue(ValueWriter writer, out uint? result)
    {
        return resolver.ResolveValue(writer, out result);
    }

    /// <summary>
    /// The glyph set is ignored, and merging does nothing, so subsetting keeps this block
    /// unchanged.
    /// </summary>
    internal sealed override BinaryRecord2 CreateCopy(global::System.Collections.Generic.ICollection<ushort> glyphs)
    {
        return cgce();
    }

    internal sealed override void MergeFrom(BinaryRecord2 source, global::System.Collections.Generic.ICollection<ushort> glyphs)
    {
    }
}

internal sealed class XmlNodeReader
{
    internal readonly global::System.Xml.XmlReader Reader;
    private bool pushedBack;

    public XmlNodeReader(global::System.Xml.XmlReader reader)
    {
        Reader = reader;
    }

    public int GetDepth()
    {
        return Reader.Depth;
    }

    public bool IsContentNode()
    {
        switch (Reader.NodeType)
        {
            case global::System.Xml.XmlNodeType.Element:
            case global::System.Xml.XmlNodeType.Text:
            case global::System.Xml.XmlNodeType.CDATA:
            case global::System.Xml.XmlNodeType.EntityReference:
            case global::System.Xml.XmlNodeType.SignificantWhitespace:
                return true;
            default:
                return false;
        }
    }

    public bool IsElement()
    {
        return Reader.NodeType == global::System.Xml.XmlNodeType.Element;
    }

    public string GetPrefix()
    {
        return Reader.Prefix;
    }

    public string GetLocalName()
    {
        return Reader.LocalName;
    }
    public string GetNamespaceUri()
    {
        // An empty namespace is reported as null so callers test only for null.
        string namespaceUri = Reader.NamespaceURI;
        if (string.IsNullOrEmpty(namespaceUri))
            return null;
        return namespaceUri;
    }
    public bool ReadNext()
    {
        // A pushed-back node is returned once more without advancing the underlying reader.
        if (pushedBack)
        {
            pushedBack = false;
            return true;
        }
        return Reader.Read();
    }

    public void PushBack()
    {
        pushedBack = true;
    }

    public bool NextAttribute()
    {
        return Reader.MoveToNextAttribute();
    }

    public bool ReturnToElement()
    {
        return Reader.MoveToElement();
    }

    public string ReadOuterXmlNode()
    {
        // ReadOuterXml already leaves the reader on the next node. Pushing back makes the next
        // ReadNext return that node instead of skipping it.
        string text = Reader.ReadOuterXml();
        PushBack();
        return text;
    }
}

internal static class FillFormatResolver
{
    private static readonly global::System.Collections.Generic.Dictionary<global::System.Type, global::System.Func<IFillFormats, object>> accessors = new global::System.Collections.Generic.Dictionary<global::System.Type, global::System.Func<IFillFormats, object>>()
    {
        { typeof(GemBox.DrawingML.SolidFillFormatData), formats => formats.__nda88fd3ae2d69892187dec5c() },
        { typeof(GemBox.DrawingML.PatternFillFormatData), formats => formats.GetPatternFill() },
        { typeof(GemBox.DrawingML.GradientFillFormatData), formats => formats.GetGradientFill() },
        { typeof(GemBox.DrawingML.PictureFillFormatData), formats => formats.GetPictureFill() }
    };
    public static IDataSeries<TFillFormatData> GetFillFormat<TFillFormatData>(this IFillFormats formats) where TFillFormatData : FillDescriptor
    {
        // Only the four fill types in the table are supported. Any other type argument throws
        // KeyNotFoundException from the dictionary lookup.
        return (IDataSeries<TFillFormatData>)accessors[typeof(TFillFormatData)](formats);
    }
}

internal static class ScaleExtensions
{
    public static IStyleContext Scale(this IStyleContext context, float factor)
    {
        // One form wraps the factor as options; the other applies it together with the given
        // render options.
        return context.WithOptions(new dck(factor));
    }
    public static IStyleContext Scale(this IStyleContext context, float factor, RenderOptions options)
    {
        return context.WithStyle(new dck(factor), options);
    }
}
