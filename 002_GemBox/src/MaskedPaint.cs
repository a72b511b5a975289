/*
 * Holds a paint (Brush4), a luminosity flag and an optional byte lookup table, and turns that
 * combination into either a WPF brush or a plain opacity. Callers build it through the public
 * constructor, FromOpacity or Transparent. Flatten can collapse a luminosity paint into an
 * opacity-only paint. ApplyTransforms folds a run of WPF transforms into the paint's color space.
 * CreateBrush then renders the result: either a masked VisualBrush, a bare opacity with no brush,
 * or a brush from the factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

internal sealed partial class MaskedPaint : IEquatable<MaskedPaint>
{
    /// <summary>
    /// Returned by GetLuminosityMask. When set, Flatten may derive an opacity from the paint's
    /// color, and CreateBrush draws two layers and picks a luminosity blend mode.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool causesAlphaBlending;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Brush4 colorsData;

    /// <summary>
    /// Byte lookup table. A Count of zero means there is no table, so Flatten skips the remap and
    /// CreateBrush sets no mask input on the effect.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Slice2<byte> alphaData;

    public MaskedPaint(bool causesAlphaBlending, Brush4 colorsData, Slice2<byte> alphaData)
    {
        this.causesAlphaBlending = causesAlphaBlending;
        this.colorsData = colorsData;
        this.alphaData = alphaData;
    }

    /// <summary>
    /// Used only by FromOpacity and Transparent: no luminosity flag, the shared empty table, and
    /// colors taken from the preset for this alpha.
    /// </summary>
    private MaskedPaint(double alpha) 
        : this(causesAlphaBlending: default, PresetColors.ahys.jfc(alpha), alphaData: EmptyAlphaData) 
    { }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Slice2<byte> EmptyAlphaData = new(new ValueList<byte>(Array.Empty<byte>()), 0, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly MaskedPaint Transparent = new(alpha: 0);

    public bool GetLuminosityMask() => causesAlphaBlending;

    public Brush4 GetPaint() => colorsData;

    public Slice2<byte> GetAlphaMask() => alphaData;

    /// <summary>
    /// An alpha of 1 or more gives null. An alpha of 0 or less, or NaN (both comparisons are
    /// false), gives the shared Transparent instance. Anything between gives a new opacity-only
    /// paint.
    /// </summary>
    public static MaskedPaint? FromOpacity(double alpha)
    {
        if (alpha is >= 1)
        {
            return null;
        }

        return alpha > 0 ? new(alpha) : Transparent;
    }

    public MaskedPaint Flatten()
    {
        Brush4 colorsData = GetPaint();
        // A paint whose jer() value is zero or negative is returned as Transparent straight away,
        // whatever its flag or table.
        if (colorsData.jer() <= default(double))
        {
            return Transparent;
        }

        if (GetLuminosityMask() && colorsData.jeq().__n72c18ee2c1de448b36ed68d8())
        {
            // The first color components are reduced to one luminance value according to the color
            // space, e.g. Rgb (1, 0, 0) gives 0.3. Other color space kinds throw.
            double alpha = colorsData.jeq().__nd12025a39b8577326df9b010() switch
            {
#pragma warning disable format
                ColorSpaceKind2.Gray => colorsData[0],
                ColorSpaceKind2.Rgb => ocu(colorsData[0], colorsData[1], colorsData[2]),
                ColorSpaceKind2.Cmyk => ocv(colorsData[0], colorsData[1], colorsData[2], colorsData[3]),
#pragma warning restore format
                _ => throw new NotSupportedException()
            };

            Slice2<byte> alphaData = GetAlphaMask();
            if (alphaData.Count > 0)
            {
                alphaData = GetAlphaMask();
                // When a table is present, the luminance is mapped through it: jfk picks the index
                // and jfj converts the stored byte back to a double.
                alpha = Brush4.jfj(alphaData[Brush4.jfk(alpha)]);
            }

            // The result is scaled by the paint's jer() value, e.g. 0.3 times 0.5 gives 0.15,
            // which FromOpacity turns into a new opacity-only paint.
            alpha *= colorsData.jer();
            return FromOpacity(alpha)!;
        }

        return this;
    }
    
    /// <summary>
    /// Weights sum to 1, so white (1, 1, 1) gives 1 and black gives 0.
    /// </summary>
    private static double ocu(double r, double g, double b)
    {
        return (0.3 * r) + (0.59 * g) + (0.11 * b);
    }

    /// <summary>
    /// Converts CMYK to RGB first, then weights it, e.g. c = m = y = 0 with k = 1 gives 0, and with
    /// k = 0 gives 1.
    /// </summary>
    private static double ocv(double c, double m, double y, double k)
    {
        double notK = 1 - k;
        return ocu((1 - c) * notK, (1 - m) * notK, (1 - y) * notK);
    }

    /// <summary>
    /// Equality covers all three parts: the flag, the paint by ==, and the table by Equals.
    /// GetHashCode combines the same three values, so equal instances hash alike.
    /// </summary>
    public bool Equals(MaskedPaint? other)
    {
        if (other is not null && GetLuminosityMask() == other.GetLuminosityMask() && GetPaint() == other.GetPaint())
        {
            return GetAlphaMask().Equals(other.GetAlphaMask());
        }

        return false;
    }

    public override bool Equals(object? obj) => Equals(obj as MaskedPaint);

    public override int GetHashCode() => HashCode.Combine(GetLuminosityMask(), GetPaint(), GetAlphaMask());

    public override string ToString()
    {
        return $"{nameof(causesAlphaBlending)} = {GetLuminosityMask()}, {nameof(colorsData)} = {GetPaint()}, {nameof(alphaData)} = {GetAlphaMask()}";
    }

    /// <summary>
    /// Only the first count entries are read, and entries that are not a Transform are ignored.
    /// Each transform is prepended, so the last one in the list acts on points first.
    /// </summary>
    internal MaskedPaint ApplyTransforms(List<Freezable> freezables, int count)
    {
        Brush4 colorsData = GetPaint();
        Matrix actualMatrix = Matrix.Identity;

        for (int i = default; i < count; i++)
        {
            if (freezables[i] is Transform transform)
            {
                actualMatrix.Prepend(transform.Value);
            }
        }

        // With no net transform, the same instance is returned.
        if (actualMatrix.IsIdentity)
        {
            return this;
        }

        bool causesAlphaBlending = GetLuminosityMask();

        ColorSpace2 cs = colorsData.jeq();
        System.Numerics.Matrix3x2 numericsMatrix = MatrixExtensions.FromWpfMatrix(in actualMatrix);
        Brush4 newColorsData = colorsData.jfa(cs.__n21c933f062195b6267aab4e5(in numericsMatrix));

        return new(causesAlphaBlending, newColorsData, GetAlphaMask());
    }

    /// <summary>
    /// opacity reports how much transparency is still left for the caller to apply. It is 1
    /// whenever a brush is returned, because any opacity is then carried on the brush itself.
    /// </summary>
    public Brush? CreateBrush(BrushFactory2 vectorizer, Rect bounds, out double opacity)
    {
        Slice2<byte> alphaData = this.alphaData;
        bool causesAlphaBlending = this.causesAlphaBlending;

        bool hasOpacityMask = alphaData.Count > default(int);
        Brush4 colorsData = this.colorsData;

        if (causesAlphaBlending || hasOpacityMask)
        {
            var context = BlendMode.Unknown;
            DrawingVisual dv = new();

            using (DrawingContext dc = dv.RenderOpen())
            {
                // In luminosity mode the jfh() paint is drawn first and the jfi() paint is drawn
                // over it in the same bounds.
                if (causesAlphaBlending)
                {
                    context = BlendMode.OpacityMaskLuminosity;
                    dc.DrawRectangle(vectorizer.aqee(colorsData.jfh()), null, bounds);
                }

                dc.DrawRectangle(vectorizer.aqee(colorsData.jfi()), null, bounds);
            }

            BlendEffect omeb = new();
            if (hasOpacityMask)
            {
                // A table overrides the mode chosen above: inverse luminosity with the flag set,
                // direct luminosity without it.
                context = causesAlphaBlending ? BlendMode.LuminosityInverse : BlendMode.LuminosityDirect;
                omeb.vxb(ocy(alphaData));
            }

            omeb.vwx(context);
            dv.Effect = omeb;

            opacity = 1;
            // Absolute viewbox and viewport equal to bounds with no stretch keep the visual at the
            // same coordinates it was drawn in.
            return new VisualBrush(dv)
            {
                ViewboxUnits = BrushMappingMode.Absolute,
                Viewbox = bounds,
                ViewportUnits = BrushMappingMode.Absolute,
                Viewport = bounds,
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top,
                Opacity = colorsData.jer(),
            };
        }

        // When the color space test passes, no brush is made and only the jer() value is returned
        // as opacity.
        if (colorsData.jeq().__n72c18ee2c1de448b36ed68d8())
        {
            opacity = colorsData.jer();
            return null;
        }

        opacity = 1;
        return vectorizer.aqee(colorsData);
    }
}
