using System;
using System.ComponentModel;

namespace External.Svg;

/// <summary>
/// Acts as a control point within a <see cref="SvgGradientServer"/> vector that defines a color within a gradient.
/// </summary>
[SvgElement("stop")]
internal class SvgGradientStop : SvgElement
{
    /// <summary>
    /// Holds the offset in percentage form. The attribute keeps the clamped value in its own unit.
    /// </summary>
    private SvgUnit _offset;

    /// <summary>
    /// Initializes a new instance of the <see cref="SvgGradientStop"/> class.
    /// </summary>
    public SvgGradientStop()
    {
        // Sets only the field; no offset attribute is written.
        _offset = new SvgUnit(0.0f);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SvgGradientStop"/> class.
    /// </summary>
    /// <param name="offset">Offset point along the gradient vector.</param>
    /// <param name="color">The stop color.</param>
    public SvgGradientStop(SvgUnit offset, Brush4 color)
    {
        this.Offset = offset;
        this.StopColor = new SvgColourServer(color);

        double opacity = color.GetOpacity();
        // 1 is the getter's default, so the attribute is written only for other values.
        if (opacity != 1.0)
            this.StopOpacity = (float)opacity;
    }

    [SvgAttribute("offset")]
    public SvgUnit Offset
    {
        get { return _offset; }
        set
        {
            var val = value;
            // Percentages clamp to 0..100 and user units to 0..1, e.g. user 1.5 becomes 1. Other
            // unit types pass through unclamped.
            if (val.Type == SvgUnitType.Percentage)
                val = new(val.Type, Math.Min(Math.Max(val.Value, 0.0f), 100.0f));
            else if (val.Type == SvgUnitType.User)
                val = new(val.Type, Math.Min(Math.Max(val.Value, 0.0f), 1.0f));

            _offset = val.ToPercentage();
            this.Attributes[ResourceStrings.ResolveString(1898412188)] = val;
        }
    }

    /// <summary>
    /// Gets or sets the colour at this stop in the gradient.
    /// </summary>
    [TypeConverter(typeof(SvgPaintServerFactory))]
    [SvgAttribute("stop-color")]
    public SvgPaintServer StopColor
    {
        // Falls back to black when no stop-color is set.
        get { return base.GetAttribute<SvgPaintServer>(ResourceStrings.ResolveString(1898323135), true, new SvgColourServer(PresetColors.Black)); }
        set { this.Attributes[ResourceStrings.ResolveString(1898323135)] = value; }
    }

    /// <summary>
    /// Gets or sets the opacity of the StopColor.
    /// </summary>
    [SvgAttribute("stop-opacity")]
    public float StopOpacity
    {
        get { return base.GetAttribute(ResourceStrings.ResolveString(1898322989), true, 1.0f); }
        set { this.Attributes[ResourceStrings.ResolveString(1898322989)] = FixOpacityValue(value); }
    }

    public Brush4 GetColor(SvgElement parent)
    {
        var stopColorServer = SvgDeferredPaintServer.TryGet<SvgColourServer>(StopColor, parent);
        // Throws when stop-color does not resolve to a colour server.
        return stopColorServer == null
            ? throw new InvalidOperationException(ResourceStrings.ResolveString(1898320845))
            : stopColorServer.Colour;
    }

    public override SvgElement DeepCopy()
    {
        return this.DeepCopy<SvgGradientStop>();
    }

    public override SvgElement DeepCopy<T>()
    {
        var obj = base.DeepCopy<T>() as SvgGradientStop;
        // The offset field is copied by hand next to the base copy.
        obj._offset = _offset;
        return obj;
    }
}
