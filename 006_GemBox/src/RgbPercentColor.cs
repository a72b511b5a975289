/*
 * Represents a color given as red, green and blue component values, with a list of color
 * transforms held by the base list. It reports its kind as RgbPercent and its category as Custom.
 * It builds color coordinates with full alpha from the three stored components, and
 * CreateFromItems makes copies that carry a new transform list. Equality accepts only colors whose
 * kind is at most CmykPercent or is Preset, then defers to the base comparison. The hash comes
 * from the ARGB value of the built color.
 */
#nullable disable
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Document;


internal sealed class RgbPercentColor : ItemList
{
    #region Fields.

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double red, green, blue;
    #endregion

    #region Constructors.

    /// <summary>
    /// Initializes a new instance of the <see cref="RgbPercentColor"/> class.
    /// </summary>
    public RgbPercentColor(double percentR, double percentG, double percentB,
        IList<ColorTransform2> transforms)
        : base(transforms)
    {
        red = percentR;
        green = percentG;
        blue = percentB;
    }

    #endregion

    #region Internal Members Implementation.

    public double GetRed()
    {
        return red;
    }

    public double GetGreen()
    {
        return green;
    }

    public double GetBlue()
    {
        return blue;
    }

    /// <summary>
    /// Gets the type of this color.
    /// </summary>
    public override ColorKind GetKey()
    {
        return ColorKind.RgbPercent;
    }

    /// <summary>
    /// Gets the effective type of this color.
    /// </summary>
    public override ColorName GetCategory()
    {
        return ColorName.Custom;
    }

    protected override ColorCoordinates CreateBuilder(ColorCatalogBase paint)
    {
        var result = new ColorCoordinates();
        // No alpha is stored for this color, so the built coordinates always start fully opaque.
        result.SetAlpha(1.0);
        result.SetRed(red);
        result.SetGreen(green);
        result.SetBlue(blue);

        return result;
    }

    #region Miscellaneous.

    protected override ItemList CreateFromItems(IList<ColorTransform2> transforms)
    {
        // The three components carry over unchanged; only the transform list differs in the new
        // instance.
        return new RgbPercentColor(red, green, blue, transforms);
    }

    protected override bool IsEqualTo(ItemList other)
    {
        var otherType = other.GetKey();

        // The kind test runs first, so the base comparison is skipped for any kind outside the
        // accepted set.
        return (otherType <= ColorKind.CmykPercent || otherType == ColorKind.Preset) &&
            base.IsEqualTo(other);
    }

    protected override int ComputeHash()
    {
        // Build(null) passes no catalog, and the hash comes from the resulting ARGB value, so
        // colors that build to the same ARGB value hash alike.
        return (int)ArgbColor.FromArgb(Build(null).ToArgb());
    }

    /// <summary>
    /// Returns a <see cref="string"/> containing values of this <see cref="RgbPercentColor"/> instance.
    /// </summary>
    public override string ToString()
    {
        return string.Format(null, ResourceStrings.GetString(-1865036591),
            GetKey(), red, green, blue);
    }

    #endregion

    #endregion
}
