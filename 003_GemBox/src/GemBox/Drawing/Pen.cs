/*
 * Represents an immutable stroke description and converts it to and from System.Drawing pens. A
 * stroke is a color and a width plus a line cap, line join, miter limit and dash style, and those
 * four style values live in a shared PenData object. The public constructor reuses the single
 * defaultData instance whenever all style arguments match it. A default-initialized Pen has null
 * data, which the Data property also maps to defaultData, so the converters can test by reference
 * and skip copying style settings. Equality, hashing and formatting treat every pen with zero
 * width or an empty color as the same Empty value.
 */
namespace GemBox.Drawing;

using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using WindowsGdi = System.Drawing;
using WindowsWpf = System.Windows.Media;

[DebuggerDisplay("{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}")]
internal readonly partial struct Pen : IEquatable<Pen>, IFormattable
{
    /// <summary>
    /// This is the default struct value: zero width and null data, so IsEmpty is true and Data
    /// falls back to defaultData.
    /// </summary>
    public static readonly Pen Empty;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PenData defaultData = new PenData(PenLineCap.Flat, PenLineJoin.Miter, 10, DashStyles.Solid);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PenData data;

    #region System.Drawing

    internal WindowsGdi::Pen ToGdiplus(WindowsGdi::Brush brush = null)
    {
        if (this.IsEmpty)
            return null;

        // A supplied brush replaces the pen's own color, and the width is narrowed to float for
        // GDI+.
        var result = new WindowsGdi::Pen(brush ?? (WindowsGdi::Brush)this.Color, (float)this.Width);

        if (this.Data == defaultData)
        {
            // With the default style data, only the dash cap is set; the remaining properties stay
            // as the new GDI+ pen has them.
            result.DashCap = WindowsGdi.Drawing2D.DashCap.Flat;
        }
        else
        {
            result.StartCap = result.EndCap = ToGdiplusLineCap(this.LineCap);
            // GDI+ dash caps have no Square value, so ToGdiplusDashCap maps Square to Flat while
            // the start and end caps keep Square.
            result.DashCap = ToGdiplusDashCap(this.LineCap);
            result.LineJoin = ToGdiplusLineJoin(this.LineJoin);
            result.MiterLimit = (float)this.MiterLimit;

            if (this.DashStyle.IsSolid)
                result.DashStyle = WindowsGdi.Drawing2D.DashStyle.Solid;
            else
            {
                // Non-solid styles become a custom pattern with each dash length copied to float.
                // For example, dashes 3 and 1 with offset 0.5 give pattern {3, 1} and DashOffset
                // 0.5.
                result.DashStyle = WindowsGdi.Drawing2D.DashStyle.Custom;
                result.DashOffset = (float)this.DashStyle.Offset;

                var dashesCount = this.DashStyle.DashesCount;
                var pattern = new float[dashesCount];
                for (var i = 0; i < dashesCount; i++)
                    pattern[i] = (float)this.DashStyle[i];

                result.DashPattern = pattern;
            }
        }

        // Each call creates a new System.Drawing pen, which is IDisposable, so the caller owns it
        // and must dispose it.
        return result;
    }

    private static WindowsGdi::Drawing2D.LineCap ToGdiplusLineCap(PenLineCap value) => value switch
    {
        PenLineCap.Flat => WindowsGdi::Drawing2D.LineCap.Flat,
        PenLineCap.Round => WindowsGdi::Drawing2D.LineCap.Round,
        PenLineCap.Square => WindowsGdi::Drawing2D.LineCap.Square,
        _ => WindowsGdi::Drawing2D.LineCap.Flat,
    };

    /// <summary>
    /// Triangle folds to Round, and any other cap, including custom or anchor caps, folds to Flat,
    /// so these do not round-trip.
    /// </summary>
    private static PenLineCap FromGdiplusLineCap(WindowsGdi::Drawing2D.LineCap value) => value switch
    {
        WindowsGdi::Drawing2D.LineCap.Flat => PenLineCap.Flat,
        WindowsGdi::Drawing2D.LineCap.Square => PenLineCap.Square,
        WindowsGdi::Drawing2D.LineCap.Round => PenLineCap.Round,
        WindowsGdi::Drawing2D.LineCap.Triangle => PenLineCap.Round,
        _ => PenLineCap.Flat,
    };

    private static WindowsGdi::Drawing2D.DashCap ToGdiplusDashCap(PenLineCap value) => value switch
    {
        PenLineCap.Flat => WindowsGdi::Drawing2D.DashCap.Flat,
        PenLineCap.Round => WindowsGdi::Drawing2D.DashCap.Round,
        _ => WindowsGdi::Drawing2D.DashCap.Flat,
    };

    private static PenLineCap FromGdiplusDashCap(WindowsGdi::Drawing2D.DashCap value) => value switch
    {
        WindowsGdi::Drawing2D.DashCap.Flat => PenLineCap.Flat,
        WindowsGdi::Drawing2D.DashCap.Round => PenLineCap.Round,
        WindowsGdi::Drawing2D.DashCap.Triangle => PenLineCap.Round,
        _ => PenLineCap.Flat,
    };

    private static WindowsGdi::Drawing2D.LineJoin ToGdiplusLineJoin(PenLineJoin value) => value switch
    {
        PenLineJoin.Miter => WindowsGdi::Drawing2D.LineJoin.Miter,
        PenLineJoin.Round => WindowsGdi::Drawing2D.LineJoin.Round,
        PenLineJoin.Bevel => WindowsGdi::Drawing2D.LineJoin.Bevel,
        _ => WindowsGdi::Drawing2D.LineJoin.Miter,
    };

    private static PenLineJoin FromGdiplusLineJoin(WindowsGdi::Drawing2D.LineJoin value) => value switch
    {
        WindowsGdi::Drawing2D.LineJoin.Miter => PenLineJoin.Miter,
        WindowsGdi::Drawing2D.LineJoin.Round => PenLineJoin.Round,
        WindowsGdi::Drawing2D.LineJoin.Bevel => PenLineJoin.Bevel,
        _ => PenLineJoin.Miter,
    };

    public static explicit operator WindowsGdi::Pen(Pen value)
    {
        return value.ToGdiplus();
    }

    /// <summary>
    /// boundingPath is passed to Color.FromGdiBrush along with the brush, and only StartCap is
    /// read. Any dash style other than Solid, predefined dashes included, is rebuilt from
    /// DashPattern widened to double, together with DashOffset.
    /// </summary>
    public static Pen FromGdiPlusPen(WindowsGdi::Pen value, Path boundingPath)
    {
        if (value == null)
            return Pen.Empty;

        return new Pen(
            GemBox.Drawing.Color.FromGdiBrush(value.Brush, boundingPath),
            value.Width,
            FromGdiplusLineCap(value.StartCap),
            FromGdiplusLineJoin(value.LineJoin),
            value.MiterLimit,
            value.DashStyle == WindowsGdi.Drawing2D.DashStyle.Solid
                ? DashStyles.Solid
                : new DashStyle(value.DashPattern.Select(x => (double)x).ToArray(), value.DashOffset)
        );
    }
    #endregion

    public Color Color { get; }

    public double Width { get; }

    /// <summary>
    /// Only an exact zero width counts as empty; a negative or tiny positive width still makes a
    /// non-empty pen.
    /// </summary>
    public bool IsEmpty => Width == 0 || this.Color.IsEmpty;

    public PenLineCap LineCap => this.Data.LineCap;

    public PenLineJoin LineJoin => this.Data.LineJoin;

    public double MiterLimit => this.Data.MiterLimit;

    public DashStyle DashStyle => this.Data.DashStyle;

    /// <summary>
    /// When every style argument equals the default, the shared defaultData instance is reused, so
    /// the reference checks in ToWpf, ToGdiplus and ToString take the short path. Otherwise a new
    /// PenData is allocated.
    /// </summary>
    public Pen(Color color, double width, PenLineCap lineCap = PenLineCap.Flat, PenLineJoin lineJoin = PenLineJoin.Miter, double miterLimit = 10, DashStyle dashStyle = default)
        : this(color, width, lineCap == defaultData.LineCap && lineJoin == defaultData.LineJoin && miterLimit == defaultData.MiterLimit && dashStyle == defaultData.DashStyle ? defaultData : new PenData(lineCap, lineJoin, miterLimit, dashStyle))
    {
    }

    private Pen(Color color, double width, PenData data)
    {
        this.Color = color;
        this.Width = width;
        this.data = data;
    }

    /// <summary>
    /// A default-constructed Pen has null data, and this property substitutes the shared default so
    /// every accessor sees a style.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PenData Data => this.data ?? defaultData;

    public Pen SetColor(Color value) =>
        new Pen(value, this.Width, this.Data);

    /// <summary>
    /// PenData.SetDashStyle returns the same instance when the style is unchanged, so nothing is
    /// allocated in that case. A changed style always yields a new instance, even when its values
    /// equal the default, and that instance then takes the full-copy path in the converters.
    /// </summary>
    public Pen SetDashStyle(DashStyle value) =>
        new Pen(this.Color, this.Width, this.Data.SetDashStyle(value));

    public Pen SetColorAndWidth(Color color, double width) =>
        new Pen(color, width, this.Data);

    /// <summary>
    /// All empty pens hash to 0, which matches Equals treating any two empty pens as equal. Other
    /// pens hash to the XOR of the color, width and style hashes.
    /// </summary>
    public override int GetHashCode() =>
        this.IsEmpty ? 0 : this.Color.GetHashCode() ^ this.Width.GetHashCode() ^ this.Data.GetHashCode();

    /// <summary>
    /// For example, two pens of width 0 with different colors are equal, because both are empty and
    /// nothing else is compared.
    /// </summary>
    public bool Equals(Pen other) =>
        this.IsEmpty == other.IsEmpty && (
            this.IsEmpty || this.Color == other.Color && this.Width == other.Width && this.Data.Equals(other.Data));

    public override bool Equals(object obj) =>
        obj is Pen pen && this.Equals(pen);

    /// <summary>
    /// This ignores IsEmpty as well as color, so a zero-width pen is compared on width and style
    /// alone.
    /// </summary>
    public bool EqualsExceptColor(Pen other) =>
        this.Width == other.Width && this.Data.Equals(other.Data);

    public override string ToString() =>
        this.ToString(default, default);

    /// <summary>
    /// Empty pens print as "Empty". Pens with the shared default data omit the style part, giving
    /// "Color = ..., Width = 1.5" for width 1.5 with format "0.###".
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider) =>
        this.IsEmpty
            ? nameof(Empty)
            : (this.Data == defaultData
                ? String.Format(formatProvider, $"{nameof(this.Color)} = {{0}}, {nameof(this.Width)} = {{1}}", this.Color.ToString(format, formatProvider), this.Width.ToString(format, formatProvider))
                : String.Format(formatProvider, $"{nameof(this.Color)} = {{0}}, {nameof(this.Width)} = {{1}}, {{2}}", this.Color.ToString(format, formatProvider), this.Width.ToString(format, formatProvider), this.Data.ToString(format, formatProvider)));

    public static bool operator ==(Pen pen1, Pen pen2) =>
        pen1.Equals(pen2);

    public static bool operator !=(Pen pen1, Pen pen2) =>
        !(pen1 == pen2);

    /// <summary>
    /// An immutable style bundle shared between pens. It is a class without an == overload, so ==
    /// on it compares references, which is how the converters detect defaultData.
    /// </summary>
    [DebuggerDisplay("{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}")]
    private sealed class PenData : IEquatable<PenData>, IFormattable
    {
        internal readonly PenLineCap LineCap;
        internal readonly PenLineJoin LineJoin;
        internal readonly double MiterLimit;
        internal readonly DashStyle DashStyle;

        internal PenData(PenLineCap lineCap, PenLineJoin lineJoin, double miterLimit, DashStyle dashStyle)
        {
            this.LineCap = lineCap;
            this.LineJoin = lineJoin;
            this.MiterLimit = miterLimit;
            this.DashStyle = dashStyle;
        }

        /// <summary>
        /// Returning this for an unchanged style keeps a pen on defaultData when the dash style it
        /// already has is set again.
        /// </summary>
        internal PenData SetDashStyle(DashStyle value) =>
            value == this.DashStyle ? this : new PenData(this.LineCap, this.LineJoin, this.MiterLimit, value);

        /// <summary>
        /// The hash is the XOR of the four field hashes, so equal fields always give equal hashes,
        /// as Equals requires.
        /// </summary>
        public override int GetHashCode() =>
            this.LineCap.GetHashCode() ^ this.LineJoin.GetHashCode() ^ this.MiterLimit.GetHashCode() ^ this.DashStyle.GetHashCode();

        /// <summary>
        /// A reference match short-circuits before the four fields are compared.
        /// </summary>
        public bool Equals(PenData other) =>
            this == other || (this.LineCap == other.LineCap && this.LineJoin == other.LineJoin && this.MiterLimit == other.MiterLimit && this.DashStyle == other.DashStyle);

        public override bool Equals(object obj) =>
            obj is PenData data && this.Equals(data);

        /// <summary>
        /// The enum fields format as their names; only MiterLimit and DashStyle use the supplied
        /// format string.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) =>
            String.Format(formatProvider, $"{nameof(this.LineCap)} = {{0}}, {nameof(this.LineJoin)} = {{1}}, {nameof(this.MiterLimit)} = {{2}}, {nameof(this.DashStyle)} = {{3}}", this.LineCap, this.LineJoin, this.MiterLimit.ToString(format, formatProvider), this.DashStyle.ToString(format, formatProvider));
    }
}
