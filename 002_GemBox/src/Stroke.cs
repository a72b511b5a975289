/*
 * Describes an immutable stroke: a Brush4 paint, a thickness, and a StrokeOptions object holding
 * cap, join, miter limit and dash. Strokes whose options match the defaults share the single
 * DefaultOptions instance, and CreatePen and ToString test for that instance by reference.
 * Explicit conversions map to and from GDI+ and WPF pens, translating cap and join enums each way.
 * Equality and hashing treat every invisible stroke as the same value. The With methods build new
 * strokes that reuse the current options object rather than copying it.
 */
using System;
using System.Diagnostics;
using System.Drawing.Drawing2D;

internal readonly partial struct Stroke : IEquatable<Stroke>, IFormattable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly StrokeOptions DefaultOptions = new StrokeOptions(StrokeCap.Flat, StrokeJoin.Miter, 10, default);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly StrokeOptions options;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly Brush4 paint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly double thickness;

    /// <summary>
    /// Arguments equal to every default reuse DefaultOptions. A NaN miter limit is stored as 10,
    /// though in a new options object, since NaN never equals 10.
    /// </summary>
    public Stroke(Brush4 brush, double width, StrokeCap cap = StrokeCap.Flat, StrokeJoin join = StrokeJoin.Miter, double miterLimit = 10, DashPattern dash = default)
        : this(brush, width, cap == DefaultOptions.Cap && join == DefaultOptions.Join && miterLimit == DefaultOptions.MiterLimit && dash == DefaultOptions.Dash
            ? DefaultOptions
            : new StrokeOptions(cap, join, double.IsNaN(miterLimit) ? 10 : miterLimit, dash))
    {
    }

    Stroke(Brush4 brush, double width, StrokeOptions dash)
    {
        this.paint = brush;
        this.thickness = width;
        this.options = dash;
    }

    /// <summary>
    /// Returns null for an invisible stroke. A non-null brush argument replaces the stroke's own
    /// paint.
    /// </summary>
    internal System.Drawing.Pen CreatePen(System.Drawing.Brush brush)
    {
        if (this.IsInvisible())
            return null;

        var result = new System.Drawing.Pen(brush ?? (System.Drawing.Brush) this.GetPaint(), (float) this.GetThickness());

        // Only the DefaultOptions instance itself takes this path, which sets DashCap and leaves
        // caps, join and miter limit at the Pen's defaults. A separate but equal options object
        // takes the full path below.
        if (this.GetOptions() == DefaultOptions)
        {
            result.DashCap = System.Drawing.Drawing2D.DashCap.Flat;

            return result;
        }

        // Both line ends get the same cap. Square has no DashCap case in ToGdiDashCap and becomes
        // a Flat dash cap.
        result.StartCap = result.EndCap = ToGdiLineCap(this.GetCap());
        result.DashCap = ToGdiDashCap(this.GetCap());

        result.LineJoin = ToGdiLineJoin(this.GetJoin());
        result.MiterLimit = (float) this.GetMiterLimit();

        if (this.GetDash().axkk())
            result.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
        else
        {
            // The pattern length comes from axki() and each entry, read through the dash indexer,
            // is narrowed from double to float. The offset comes from axkh().
            result.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
            result.DashOffset = (float) this.GetDash().axkh();

            var intervals = this.GetDash().axki();
            var dash = new float[intervals];
            for (var i = 0; i < intervals; i++)
                dash[i] = (float) this.GetDash()[i];
            result.DashPattern = dash;
        }

        return result;
    }

    static System.Drawing.Drawing2D.LineCap ToGdiLineCap(StrokeCap cap)
    {
        // Values without a case fall back to Flat. ToGdiLineJoin and the WPF mappings likewise
        // fall back to Miter or Flat.
        return cap switch
        {
            StrokeCap.Flat => System.Drawing.Drawing2D.LineCap.Flat,
            StrokeCap.Round => System.Drawing.Drawing2D.LineCap.Round,
            StrokeCap.Square => System.Drawing.Drawing2D.LineCap.Square,
            _ => System.Drawing.Drawing2D.LineCap.Flat,
        };
    }

    /// <summary>
    /// GDI+ Triangle has no StrokeCap counterpart and becomes Round. Anchor and custom caps fall to
    /// Flat, so a round trip can change the cap.
    /// </summary>
    static StrokeCap FromGdiLineCap(System.Drawing.Drawing2D.LineCap cap)
    {
        return cap switch
        {
            System.Drawing.Drawing2D.LineCap.Flat => StrokeCap.Flat,
            System.Drawing.Drawing2D.LineCap.Square => StrokeCap.Square,
            System.Drawing.Drawing2D.LineCap.Round => StrokeCap.Round,
            System.Drawing.Drawing2D.LineCap.Triangle => StrokeCap.Round,
            _ => StrokeCap.Flat,
        };
    }

    static System.Drawing.Drawing2D.DashCap ToGdiDashCap(StrokeCap cap)
    {
        return cap switch
        {
            StrokeCap.Flat => System.Drawing.Drawing2D.DashCap.Flat,
            StrokeCap.Round => System.Drawing.Drawing2D.DashCap.Round,
            _ => System.Drawing.Drawing2D.DashCap.Flat,
        };
    }

    static StrokeCap FromGdiDashCap(System.Drawing.Drawing2D.DashCap cap)
    {
        return cap switch
        {
            System.Drawing.Drawing2D.DashCap.Flat => StrokeCap.Flat,
            System.Drawing.Drawing2D.DashCap.Round => StrokeCap.Round,
            System.Drawing.Drawing2D.DashCap.Triangle => StrokeCap.Round,
            _ => StrokeCap.Flat,
        };
    }

    static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(StrokeJoin join)
    {
        return join switch
        {
            StrokeJoin.Miter => System.Drawing.Drawing2D.LineJoin.Miter,
            StrokeJoin.Round => System.Drawing.Drawing2D.LineJoin.Round,
            StrokeJoin.Bevel => System.Drawing.Drawing2D.LineJoin.Bevel,
            _ => System.Drawing.Drawing2D.LineJoin.Miter,
        };
    }

    static StrokeJoin FromGdiLineJoin(System.Drawing.Drawing2D.LineJoin join)
    {
        return join switch
        {
            System.Drawing.Drawing2D.LineJoin.Miter => StrokeJoin.Miter,
            System.Drawing.Drawing2D.LineJoin.Round => StrokeJoin.Round,
            System.Drawing.Drawing2D.LineJoin.Bevel => StrokeJoin.Bevel,
            _ => StrokeJoin.Miter,
        };
    }

    public static explicit operator System.Drawing.Pen(Stroke value)
    {
        return value.CreatePen(null);
    }

    public static Stroke FromPen(System.Drawing.Pen value, PathGeometry4 direction)
    {
        return FromPenWithBrush(value, value?.Brush, direction);
    }

    /// <summary>
    /// Only StartCap is read, so a pen with a different EndCap loses it. A null pen yields
    /// default(Stroke), whose zero thickness makes it invisible.
    /// </summary>
    public static Stroke FromPenWithBrush(System.Drawing.Pen value, System.Drawing.Brush brush, PathGeometry4 direction)
    {
        if (value != null)
        {
            var _brush = Brush4.jfl(brush, direction);
            var _width = value.Width;
            var _cap = FromGdiLineCap(value.StartCap);
            var _join = FromGdiLineJoin(value.LineJoin);
            var _miterLimit = value.MiterLimit;
            // Any style other than Solid, including the predefined GDI+ styles, is taken from the
            // pen's DashPattern array widened to double, together with DashOffset.
            var _dash = value.DashStyle != System.Drawing.Drawing2D.DashStyle.Solid
                ? new DashPattern(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(value.DashPattern, y => (double) y)), value.DashOffset)
                : default;

            return new Stroke(_brush, _width, _cap, _join, _miterLimit, _dash);
        }

        return default;
    }

    /// <summary>
    /// A non-BrushWrapper brush becomes the default brush. Cap kinds other than Round and Square
    /// map to Flat, and joins other than Round and Bevel map to Miter. The miter limit and dash
    /// stay at their defaults, so a Flat, Miter effect reuses DefaultOptions.
    /// </summary>
    public static explicit operator Stroke(DecorationEffect value)
    {
        var brush = (value.aulr() as BrushWrapper)?.jqj() ?? default;
        var cap = value.auly() switch
        {
            CapKind.Round => StrokeCap.Round,
            CapKind.Square => StrokeCap.Square,
            _ => StrokeCap.Flat,
        };
        var join = value.aulx() switch
        {
            LineJoin2.Round => StrokeJoin.Round,
            LineJoin2.Bevel => StrokeJoin.Bevel,
            _ => StrokeJoin.Miter,
        };
        return new Stroke((Brush4) brush, value.auls(), cap, join);
    }

    public Brush4 GetPaint() => this.paint;

    public double GetThickness() => this.thickness;

    /// <summary>
    /// Zero or negative thickness, or a paint for which jep() is true, makes the stroke draw
    /// nothing.
    /// </summary>
    public bool IsInvisible() => this.GetThickness() <= 0 || this.GetPaint().jep();

    /// <summary>
    /// A default(Stroke) has a null options field, so every accessor falls back to DefaultOptions
    /// here.
    /// </summary>
    StrokeOptions GetOptions() => this.options ?? DefaultOptions;

    public StrokeCap GetCap() => this.GetOptions().Cap;

    public StrokeJoin GetJoin() => this.GetOptions().Join;

    public double GetMiterLimit() => this.GetOptions().MiterLimit;

    public DashPattern GetDash() => this.GetOptions().Dash;

    public Stroke WithPaint(Brush4 brush) => new(brush, this.GetThickness(), this.GetOptions());

    public Stroke WithThickness(double width) => new(this.GetPaint(), width, this.GetOptions());

    public Stroke WithTransform(ColorSpace2 value) => new(this.GetPaint().jfa(value), this.GetThickness(), this.GetOptions());

    /// <summary>
    /// StrokeOptions.WithDash returns the same object when the dash is unchanged, so a stroke on
    /// DefaultOptions keeps that identity.
    /// </summary>
    public Stroke WithDash(DashPattern dash) => new(this.GetPaint(), this.GetThickness(), this.GetOptions().WithDash(dash));

    public Stroke WithPaintAndThickness(Brush4 brush, double width) => new(brush, width, this.GetOptions());

    /// <summary>
    /// Every invisible stroke hashes to 0, matching Equals, which treats all invisible strokes as
    /// equal whatever their paint or options.
    /// </summary>
    public override int GetHashCode()
    {
        return this.IsInvisible()
            ? 0
            : HashCode.Combine(this.GetPaint().GetHashCode(), this.GetThickness().GetHashCode(), this.GetOptions().GetHashCode());
    }

    public bool Equals(Stroke other)
    {
        var isTransparent = this.IsInvisible();

        // A red stroke of thickness 0 equals a blue one of thickness -1, because both are
        // invisible. Visible strokes compare paint with ==, thickness exactly, and options by
        // value.
        return isTransparent == other.IsInvisible() &&
               (isTransparent || this.GetPaint() == other.GetPaint() && this.GetThickness() == other.GetThickness() && this.GetOptions().Equals(other.GetOptions()));
    }

    public override bool Equals(Object obj)
    {
        return obj is Stroke other && this.Equals(other);
    }

    /// <summary>
    /// Ignores paint and visibility and compares only thickness and options.
    /// </summary>
    public bool HasSameShape(Stroke other)
    {
        return this.GetThickness() == other.GetThickness() && this.GetOptions().Equals(other.GetOptions());
    }

    public override string ToString() => this.ToString(null, null);

    /// <summary>
    /// Gives "none" for invisible strokes, otherwise the paint, then the thickness followed by
    /// "pt". The options are appended after " - " only when they are not the DefaultOptions
    /// instance.
    /// </summary>
    public string ToString(string format, IFormatProvider provider)
    {
        if (this.IsInvisible())
            return "none";

        var result = string.Format(provider, "{0} {1}pt", this.GetPaint().ToString(format, provider), this.GetThickness().ToString(format, provider));

        if (this.GetOptions() != DefaultOptions)
            result += " - " + this.GetOptions().ToString(format, provider);

        return result;
    }

    public static bool operator ==(Stroke first, Stroke second)
    {
        return first.Equals(second);
    }

    public static bool operator !=(Stroke first, Stroke second)
    {
        return !(first == second);
    }

    static System.Windows.Media.PenLineCap ToWpfLineCap(StrokeCap cap)
    {
        return cap switch
        {
            StrokeCap.Flat => System.Windows.Media.PenLineCap.Flat,
            StrokeCap.Round => System.Windows.Media.PenLineCap.Round,
            StrokeCap.Square => System.Windows.Media.PenLineCap.Square,
            _ => System.Windows.Media.PenLineCap.Flat,
        };
    }

    /// <summary>
    /// As with GDI+, Triangle becomes Round.
    /// </summary>
    static StrokeCap FromWpfLineCap(System.Windows.Media.PenLineCap cap)
    {
        return cap switch
        {
            System.Windows.Media.PenLineCap.Flat => StrokeCap.Flat,
            System.Windows.Media.PenLineCap.Square => StrokeCap.Square,
            System.Windows.Media.PenLineCap.Round => StrokeCap.Round,
            System.Windows.Media.PenLineCap.Triangle => StrokeCap.Round,
            _ => StrokeCap.Flat,
        };
    }

    static System.Windows.Media.PenLineJoin ToWpfLineJoin(StrokeJoin join)
    {
        return join switch
        {
            StrokeJoin.Miter => System.Windows.Media.PenLineJoin.Miter,
            StrokeJoin.Round => System.Windows.Media.PenLineJoin.Round,
            StrokeJoin.Bevel => System.Windows.Media.PenLineJoin.Bevel,
            _ => System.Windows.Media.PenLineJoin.Miter,
        };
    }

    static StrokeJoin FromWpfLineJoin(System.Windows.Media.PenLineJoin join)
    {
        return join switch
        {
            System.Windows.Media.PenLineJoin.Miter => StrokeJoin.Miter,
            System.Windows.Media.PenLineJoin.Round => StrokeJoin.Round,
            System.Windows.Media.PenLineJoin.Bevel => StrokeJoin.Bevel,
            _ => StrokeJoin.Miter,
        };
    }

    public static explicit operator System.Windows.Media.Pen(Stroke value)
    {
        return value.ayss(value.GetPaint().jfr(null));
    }

    /// <summary>
    /// Only StartLineCap is read, and the brush and dash style go through their explicit
    /// conversions. A null pen gives an invisible default stroke.
    /// </summary>
    public static explicit operator Stroke(System.Windows.Media.Pen value)
    {
        if (value != null)
            return new Stroke((Brush4)value.Brush, value.Thickness, FromWpfLineCap(value.StartLineCap), FromWpfLineJoin(value.LineJoin), value.MiterLimit, (DashPattern)value.DashStyle);

        return default;
    }

    /// <summary>
    /// Groups the shape settings with readonly fields so that many strokes can point at one
    /// instance.
    /// </summary>
    sealed class StrokeOptions : IEquatable<StrokeOptions>, IFormattable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly StrokeCap Cap;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly StrokeJoin Join;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly double MiterLimit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly DashPattern Dash;

        internal StrokeOptions(StrokeCap cap, StrokeJoin join, double miterLimit, DashPattern dash)
        {
            this.Cap = cap;
            this.Join = join;
            this.MiterLimit = miterLimit;
            this.Dash = dash;
        }

        internal StrokeOptions WithDash(DashPattern value)
        {
            return value == this.Dash ? this : new(this.Cap, this.Join, this.MiterLimit, value);
        }

        public bool Equals(StrokeOptions other)
        {
            // The reference check first returns true for the same instance. The fields are
            // compared next, with the dash compared by DashPattern's ==.
            return this == other || this.Cap == other.Cap && this.Join == other.Join && this.MiterLimit == other.MiterLimit && this.Dash == other.Dash;
        }

        public override bool Equals(Object obj)
        {
            return obj is StrokeOptions other && this.Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.Cap, this.Join, this.MiterLimit, this.Dash);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            // The doubled braces print literal braces, giving the cap, join, miter limit and dash
            // separated by spaces inside "{" and "}".
            return string.Format(provider, "{{{0} {1} {2} {3}}}", this.Cap, this.Join, this.MiterLimit.ToString(format, provider), this.Dash.ToString(format, provider));
        }
    }
}
