/*
 * Holds an immutable pair of a color space and its component values. Validating constructors and
 * factory methods check the space kind, the component count, each number and any pattern object
 * before storing them. A default instance holds nulls, so GetColorSpace and GetComponents
 * substitute device gray and that space's default components. The other members read through these
 * two accessors rather than the fields. ToPaintColor turns the value into a ColorValue2 for
 * drawing, Transform and TransformInPlace rebind it to a document, and FromComponents and ToArray
 * convert device colors to and from a PdfArray.
 */
using System;
using System.Collections.Generic;

internal struct ColorValue4 : IEquatable<ColorValue4>, IFormattable
{
    /// <summary>
    /// Null in a default instance; read it through GetColorSpace, which falls back to device gray.
    /// </summary>
    private readonly ColorSpace3 colorSpace;

    /// <summary>
    /// Null in a default instance; read it through GetComponents, which supplies the space's
    /// default components.
    /// </summary>
    private readonly ColorComponents components;

    /// <summary>
    /// Both the gray value and the space must pass: a Pattern space, or a space whose component
    /// count isn't 1, throws ArgumentException.
    /// </summary>
    public ColorValue4(ColorSpace3 space, double gray)
        : this(ValidateColorSpace(space, 1, (PdfObjectBase2)null, ResourceStrings.GetString(-1864704215)), (ColorComponents)new UnitNumber(NumericObject.ValidateNumber(gray)))
    {
    }

    public ColorValue4(ColorSpace3 space, double first, double second, double third)
        : this(ValidateColorSpace(space, 3, (PdfObjectBase2)null, (string)null), (ColorComponents)new ColorTriple(NumericObject.ValidateNumber(first), NumericObject.ValidateNumber(second), NumericObject.ValidateNumber(third)))
    {
    }

    public ColorValue4(ColorSpace3 space, double first, double second, double third, double fourth)
        : this(ValidateColorSpace(space, 4, (PdfObjectBase2)null, (string)null), (ColorComponents)new ColorQuad(NumericObject.ValidateNumber(first), NumericObject.ValidateNumber(second), NumericObject.ValidateNumber(third), NumericObject.ValidateNumber(fourth)))
    {
    }

    /// <summary>
    /// ValidateComponents runs inside the argument, so a null array or a bad number fails before
    /// the count check. For example, an RGB space with two values throws because 2 differs from 3.
    /// </summary>
    public ColorValue4(ColorSpace3 space, params double[] values)
        : this(ValidateColorSpace(space, ValidateComponents(values).Length, (PdfObjectBase2)null, ResourceStrings.GetString(-1864704230)), ColorComponents.Create((IList<double>)values, null, true))
    {
    }

    /// <summary>
    /// Stores the pair without any checks, so callers must pass a space and components that match.
    /// </summary>
    internal ColorValue4(ColorSpace3 space, ColorComponents values)
        : this()
    {
        colorSpace = space;
        components = values;
    }

    /// <summary>
    /// Device gray, RGB and CMYK pass their components through unchanged. For a Pattern space the
    /// renderer builds the paint from the pattern object, plus a base color made from the same
    /// components when the space is a PatternGroup. With no renderer, or a null result, it falls
    /// back to gray with the stored components. Any other space is converted to RGB, and if that
    /// fails the default device gray components are used.
    /// </summary>
    internal ColorValue2 ToPaintColor(double alpha, ContentRenderer2 renderer, double opacity)
    {
        switch (GetColorSpace().GetColorSpaceKind())
        {
        case ColorSpaceKind.DeviceGray:
            return new ColorValue2(ColorSpace.Gray, alpha, (IList<double>)GetComponents());
        case ColorSpaceKind.DeviceRGB:
            return new ColorValue2(ColorSpace.Rgb, alpha, (IList<double>)GetComponents());
        case ColorSpaceKind.DeviceCMYK:
            return new ColorValue2(ColorSpace.Cmyk, alpha, (IList<double>)GetComponents());
        case ColorSpaceKind.Pattern:
            {
                if (renderer == null)
                {
                    return new ColorValue2(ColorSpace.Gray, alpha, (IList<double>)GetComponents());
                }

                ContentRenderer2 patternRenderer = renderer;
                PdfObjectBase2 pattern = GetComponents().Pattern;
                PatternGroup patternSpace = GetColorSpace() as PatternGroup;
                ColorValue4? baseColor;
                
                if (patternSpace == null) {
                    baseColor = default(ColorValue4?);
                } else {
                    baseColor = new ColorValue4?(patternSpace.CreateTuple(GetComponents()));
                }   

                ColorSpace paintSpace = patternRenderer.CreateShadingPattern(pattern, baseColor, opacity);

                if (paintSpace == null)
                {
                    return new ColorValue2(ColorSpace.Gray, alpha, (IList<double>)GetComponents());
                }

                // The pattern paint carries no components of its own.
                return new ColorValue2(paintSpace, alpha, (IList<double>)ColorSpaces.Empty);
            }

        default:
            if (GetColorSpace().TryConvertToRgb(GetComponents(), out var red, out var green, out var blue))
            {
                return new ColorValue2(alpha, red, green, blue);
            }

            return new ColorValue2(ColorSpace.Gray, alpha, (IList<double>)DeviceGrayColorSpace.Instance.GetDefaultComponents());
        }
    }

    public static ColorValue4 Gray(double gray)
    {
        return new ColorValue4(DeviceGrayColorSpace.Instance, (ColorComponents)new UnitNumber(NumericObject.ValidateNumber(gray)));
    }

    public static ColorValue4 Rgb(double red, double green, double blue)
    {
        return new ColorValue4(DeviceRgbColorSpace.Instance, (ColorComponents)new ColorTriple(NumericObject.ValidateNumber(red), NumericObject.ValidateNumber(green), NumericObject.ValidateNumber(blue)));
    }

    public static ColorValue4 Cmyk(double cyan, double magenta, double yellow, double black)
    {
        return new ColorValue4(DeviceCmykColorSpace.Instance, (ColorComponents)new ColorQuad(NumericObject.ValidateNumber(cyan), NumericObject.ValidateNumber(magenta), NumericObject.ValidateNumber(yellow), NumericObject.ValidateNumber(black)));
    }

    public static ColorValue4 CreatePattern(PdfObjectBase2 pattern)
    {
        // Builds a pattern color with no components; requirePatternName is true, so the pattern
        // must pass Evaluate or ArgumentException is thrown.
        return new ColorValue4(ColorSpace3.GetPatternSpace(), ColorComponents.Create(default(Span<double>), ValidatePattern(pattern, requirePatternName: true)));
    }

    /// <summary>
    /// The space must be a Pattern space whose component count equals values.Length. Components are
    /// stored only if that count is above zero. The pattern check flips with them: with no values
    /// Evaluate must return true, and with values it must return false.
    /// </summary>
    public static ColorValue4 CreatePatternWithComponents(ColorSpace3 space, PdfObjectBase2 pattern, double[] values)
    {
        return new ColorValue4(ValidateColorSpace(space, ValidateComponents(values).Length, pattern, ResourceStrings.GetString(-1864704230)), ColorComponents.Create(space.GetComponentCount() > 0 ? ((IList<double>)values) : null, ValidatePattern(pattern, values.Length == 0), addAnyway: true));
    }

    public static ColorValue4 CreatePatternOnBase(PdfObjectBase2 pattern, ColorValue4 baseColor)
    {
        // A pattern whose base is itself a pattern is rejected.
        if (baseColor.GetColorSpace().GetColorSpaceKind() == ColorSpaceKind.Pattern)
        {
            throw new ArgumentException(ErrorFactory.InvalidKind(ColorSpaceKind.Pattern), ResourceStrings.GetString(-1864704246));
        }

        // The base space is wrapped by PatternGroup.Create and must keep the base's component
        // count. The base components are stored with the pattern, which must not pass Evaluate.
        return new ColorValue4(ValidateColorSpace(PatternGroup.Create(baseColor.GetColorSpace()), baseColor.GetColorSpace().GetComponentCount(), pattern, null), (ColorComponents)new PatternComponents(baseColor.GetComponents(), ValidatePattern(pattern, requirePatternName: false)));
    }

    /// <summary>
    /// A null space throws. Without a pattern a Pattern space is refused, and with one only a
    /// Pattern space is accepted. The given count must then equal the space's count, and paramName
    /// is used only for that mismatch.
    /// </summary>
    private static ColorSpace3 ValidateColorSpace(ColorSpace3 space, int componentCount, PdfObjectBase2 pattern, string paramName)
    {
        ArgumentValidator.NotNull(space, ResourceStrings.GetString(-1865263588));

        if (pattern == null)
        {
            if (space.GetColorSpaceKind() == ColorSpaceKind.Pattern)
            {
                throw new ArgumentException(ErrorFactory.InvalidKind(ColorSpaceKind.Pattern), ResourceStrings.GetString(-1864704129));
            }
        }
        else if (space.GetColorSpaceKind() != ColorSpaceKind.Pattern)
        {
            throw new ArgumentException(ErrorFactory.KindMismatch(space.GetColorSpaceKind(), ColorSpaceKind.Pattern));
        }

        if (componentCount != space.GetComponentCount())
        {
            throw new ArgumentException(ErrorFactory.ComponentCountMismatch(componentCount, space), paramName);
        }

        return space;
    }

    /// <summary>
    /// Checks every element with ValidateNumber and returns the same array, so the call can sit
    /// inline in constructor arguments.
    /// </summary>
    private static double[] ValidateComponents(double[] values)
    {
        ArgumentValidator.NotNull(values, ResourceStrings.GetString(-1864704230));
        Array.ForEach(values, delegate (double value)
        {
            NumericObject.ValidateNumber(value);
        });
        return values;
    }

    private static PdfObjectBase2 ValidatePattern(PdfObjectBase2 pattern, bool requirePatternName)
    {
        ArgumentValidator.NotNull(pattern, ResourceStrings.GetString(-1865412517));

        // requirePatternName true demands that Evaluate return true, and false demands false, so
        // each caller picks one of two exclusive forms.
        if (requirePatternName)
        {
            if (!pattern.Evaluate())
            {
                throw new ArgumentException(ResourceStrings.GetString(-1864704156), ResourceStrings.GetString(-1864704188));
            }
        }
        else if (pattern.Evaluate())
        {
            throw new ArgumentException(ResourceStrings.GetString(-1864704183), ResourceStrings.GetString(-1864704085));
        }

        return pattern;
    }

    public ColorSpace3 GetColorSpace()
    {
        return colorSpace ?? DeviceGrayColorSpace.Instance;
    }

    internal ColorComponents GetComponents()
    {
        return components ?? GetColorSpace().GetDefaultComponents();
    }

    public double this[int index]
    {
        get
        {
            ColorComponents values = GetComponents();
            // The bound comes from the stored components, while the exception message shows the
            // space's range.
            if (index < 0 || index >= values.ComponentCount())
            {
                throw new ArgumentOutOfRangeException(StringFormatter.FormatRange(0, GetColorSpace().GetComponentCount() - 1));
            }

            return values[index];
        }
    }

    public PdfObjectBase2 Pattern => GetComponents().Pattern;

    public bool TryGetRgb(out double r, out double g, out double b)
    {
        return GetColorSpace().TryConvertToRgb(GetComponents(), out r, out g, out b);
    }

    internal bool TryGetRgbBytes(out byte r, out byte g, out byte b)
    {
        return GetColorSpace().ConvertToRgbBytes(GetComponents(), out r, out g, out b);
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
        // With neither a format nor a provider, a known color name is preferred, falling back to
        // the space's own formatting.
        if (format == null && formatProvider == null)
        {
            return KnownColors.GetName(this) ?? GetColorSpace().Format(GetComponents(), null, null);
        }

        return GetColorSpace().Format(GetComponents(), format, formatProvider);
    }

    public override string ToString()
    {
        return ToString(null, null);
    }

    public bool Equals(ColorValue4 other)
    {
        // Spaces are compared by reference, so two distinct space instances make the colors
        // unequal even if the spaces look alike.
        return (object)GetColorSpace() == (object)other.GetColorSpace() && GetComponents().Equals(other.GetComponents());
    }

    public override bool Equals(object obj)
    {
        if (obj is ColorValue4)
        {
            ColorValue4 other = (ColorValue4)obj;
            return Equals(other);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Combines the same two values that Equals compares, with defaults substituted, so a
        // default instance hashes consistently.
        return HashCombiner.Combine(GetColorSpace().GetHashCode(), GetComponents().GetHashCode());
    }

    internal ColorValue4 Transform(IPaintSource source)
    {
        ColorSpace3 space = GetColorSpace();
        // Device spaces need no document resources, so the value is returned as is.
        if (space.IsDeviceSpace())
        {
            return this;
        }

        PdfDocument2 document = source.GetDocument();
        return new ColorValue4(space.ResolveResources(document), GetComponents().ResolveResources(document));
    }

    /// <summary>
    /// Updates the caller's variables through ref instead of building a new value. The space is
    /// cloned and the components resolved with the same options.
    /// </summary>
    internal static void TransformInPlace(ref ColorSpace3 space, ref ColorComponents values, CloneOptions2 options)
    {
        space = space.Clone(options);
        values = values.ResolveDocument(options);
    }

    internal static ColorValue4? FromComponents(PdfArray array)
    {
        ColorComponents values = ColorComponents.CreateFromArray(array);
        // A null result means the array couldn't be read as components, so no color is produced.
        if (values == null)
        {
            return default(ColorValue4?);
        }

        ColorSpace3 space;
        // The space is inferred from the element count alone: three numbers give device RGB, while
        // two or five give null.
        switch (array.Count)
        {
        case 1:
            space = DeviceGrayColorSpace.Instance;
            break;
        case 3:
            space = DeviceRgbColorSpace.Instance;
            break;
        case 4:
            space = DeviceCmykColorSpace.Instance;
            break;
        default:
            return default(ColorValue4?);
        }

        return new ColorValue4(space, values);
    }

    internal PdfArray ToArray()
    {
        // Only device colors are written, because the array holds bare components and
        // FromComponents reads them back by count alone.
        if (!GetColorSpace().IsDeviceSpace())
        {
            throw new ArgumentException(ResourceStrings.GetString(-1864704112));
        }

        return GetComponents().ToPdfArray();
    }

    public static bool operator ==(ColorValue4 left, ColorValue4 right)
    {
        // == and != follow Equals, including its reference comparison of spaces.
        return left.Equals(right);
    }

    public static bool operator !=(ColorValue4 left, ColorValue4 right)
    {
        return !(left == right);
    }
}
