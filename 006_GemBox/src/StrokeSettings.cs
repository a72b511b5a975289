/// <summary>
/// Holds one stroke's settings, checked once in the constructor and never changed afterwards.
/// CreatePen turns them into a ResourceKey around a Pen2, filling in a missing colour or opacity
/// from a TextLayout. ToString lists the settings that differ from their defaults, and AreEqual
/// compares two instances field by field.
/// </summary>
internal sealed class StrokeSettings {
    private readonly CompoundKind compoundKind;
    private readonly bool isHairline;
    private readonly double width;
    private readonly System.Nullable<ColorValue4> fillColor;
    private readonly System.Nullable<double> opacity;
    private readonly Weights dashPattern;

    /// <summary>
    /// The checks run in the order width, colour, opacity, and the first failure throws before any
    /// later field is considered.
    /// </summary>
    public StrokeSettings(CompoundKind compound = CompoundKind.Single, bool hairline = false, double strokeWidth = 1, System.Nullable<ColorValue4> color = default, System.Nullable<double> colorOpacity = default, Weights dashes = default(Weights))
    {
        compoundKind = compound;
        isHairline = hairline;
        // Written as !(w > 0) so that NaN is rejected along with zero and negatives.
        if (!(strokeWidth > 0))
        {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864708645), strokeWidth, ResourceStrings.GetString(-1864707689));
        }

        width = strokeWidth;
        System.Nullable<ColorValue4> checkedColor;
        if (color == null)
        {
            checkedColor = null;
        }
        else
        {
            // A colour whose colour space fails __n93a1e5758468c4f47c6e2f4a is refused with
            // ArgumentException.
            if (!color.Value.GetColorSpace().__n93a1e5758468c4f47c6e2f4a())
            {
                throw new System.ArgumentException(ResourceStrings.GetString(-1864704112), ResourceStrings.GetString(-1864708672));
            }

            checkedColor = color;
        }

        fillColor = checkedColor;
        System.Nullable<double> checkedOpacity;
        if (colorOpacity == null)
        {
            checkedOpacity = null;
        }
        else
        {
            // Both ends are allowed, so 0 and 1 pass while -0.1, 1.5 and NaN throw.
            if (!(colorOpacity.Value >= 0) || !(colorOpacity.Value <= 1))
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(-1864709067), colorOpacity, StringFormatter.amem(0, 1));
            }

            checkedOpacity = colorOpacity;
        }

        opacity = checkedOpacity;
        dashPattern = dashes;
    }

    internal ResourceKey CreatePen(TextLayout layout)
    {
        ColorValue2 color;
        // With neither colour nor opacity set, the pen uses ColorValue2.ayjw as it stands. Setting
        // either one makes the missing one come from the layout; for example, opacity 0.5 alone
        // gives layout.GetBrush() converted with opacity 0.5.
        if (GetFillColor() == null && GetOpacity() == null)
        {
            color = ColorValue2.ayjw;
        }
        else
        {
            System.Nullable<ColorValue4> fill = GetFillColor();
            ColorValue4 baseColor = fill == null ? layout.GetBrush() : fill.Value;
            System.Nullable<double> alpha = GetOpacity();
            color = baseColor.ToPaintColor(alpha == null ? layout.GetOpacity() : alpha.Value, null, 0);
        }

        // The pen has flat caps and mitred joins with limit 10. The dash pattern is normalized
        // with 1, and the compound kind is carried over by numeric value as FillKind2.
        return new ResourceKey(new Pen2(color, GetWidth(), CapKind.Flat, JoinKind.Miter, 10, GetDashPattern().Normalize(1)), (FillKind2)GetCompoundKind(), GetIsHairline());
    }

    public CompoundKind GetCompoundKind()
    {
        return compoundKind;
    }

    public bool GetIsHairline()
    {
        return isHairline;
    }

    public double GetWidth()
    {
        return width;
    }

    public System.Nullable<ColorValue4> GetFillColor()
    {
        return fillColor;
    }

    public System.Nullable<double> GetOpacity()
    {
        return opacity;
    }

    public Weights GetDashPattern()
    {
        return dashPattern;
    }

    public override string ToString()
    {
        // Starts with the compound kind and appends only settings that differ from their defaults:
        // hairline, a width other than 1, a set colour or opacity, and a dash pattern other than
        // DashKind.beij. The builder comes from StringBuilderPool, and btwj produces the returned
        // string.
        System.Text.StringBuilder builder = StringBuilderPool.btwh(16);
        builder.Append(GetCompoundKind());
        if (GetIsHairline())
        {
            builder.Append(ResourceStrings.GetString(-1864709062));
        }

        if (GetWidth() != 1)
        {
            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864709103), GetWidth());
        }

        if (GetFillColor() != null)
        {
            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864709111), GetFillColor());
        }

        if (GetOpacity() != null)
        {
            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864709019), GetOpacity());
        }

        if (GetDashPattern() != DashKind.beij)
        {
            builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864709025), GetDashPattern());
        }

        return StringBuilderPool.btwj(builder);
    }

    internal static bool AreEqual(StrokeSettings first, StrokeSettings second)
    {
        // The same reference, including both being null, counts as equal; exactly one null does
        // not.
        if (ReferenceEquals(first, second))
        {
            return true;
        }

        if (first == null || second == null)
        {
            return false;
        }

        if (first.GetCompoundKind() == second.GetCompoundKind() && first.GetIsHairline() == second.GetIsHairline() && first.GetWidth() == second.GetWidth())
        {
            System.Nullable<ColorValue4> firstColor = first.GetFillColor();
            System.Nullable<ColorValue4> secondColor = second.GetFillColor();
            // Colours match when both are absent, or when both are present and equal.
            if (firstColor.HasValue == secondColor.HasValue && (!firstColor.HasValue || firstColor.GetValueOrDefault() == secondColor.GetValueOrDefault()))
            {
                System.Nullable<double> firstOpacity = first.GetOpacity();
                System.Nullable<double> secondOpacity = second.GetOpacity();
                // Both value and presence are compared, so null and 0 differ even though their
                // default values are equal.
                if (firstOpacity.GetValueOrDefault() == secondOpacity.GetValueOrDefault() && firstOpacity != null == (secondOpacity != null))
                {
                    return first.GetDashPattern() == second.GetDashPattern();
                }
            }
        }

        return false;
    }
}
