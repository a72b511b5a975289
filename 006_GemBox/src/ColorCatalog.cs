/*
 * Builds static color tables once, at type initialization, from the ColorDescriptionAttribute on
 * each ColorName field, and answers lookups by name, ARGB value and theme index. Static fields
 * initialize in textual order, so descriptors must come first, colors and schemeColors read it,
 * and resolvedColors reads colors; Instance is created last. The tables are indexed by the enum's
 * integer value, so they depend on field declaration order matching those values. The singleton
 * instance exposes only scheme and placeholder lookups, and all other members are static.
 */
using GemBox.DrawingML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
internal sealed class ColorCatalog : ColorCatalogBase
{
    private ColorCatalog()
    {
    }
    /// <summary>
    /// One descriptor per static ColorName field, in declaration order, so descriptors[(int)name]
    /// works only while field order matches the enum values.
    /// </summary>
    private static readonly ColorDescriptionAttribute[] descriptors = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(typeof(ColorName).GetFields(), (System.Reflection.FieldInfo field, int index) =>
    {
        if (!field.IsStatic)
        {
            return false;
        }
        ColorName name = (ColorName)field.GetValue(null);
        return System.Enum.IsDefined(typeof(ColorName), name);
    }), (System.Reflection.FieldInfo field) =>
    {
        return (ColorDescriptionAttribute)System.Attribute.GetCustomAttribute(field, typeof(ColorDescriptionAttribute));
    }));
    /// <summary>
    /// The Select index is used as the ColorName, so colors[(int)name] lines up with descriptors;
    /// None, Custom and any unclassified name get null.
    /// </summary>
    private static readonly ItemList[] colors = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(descriptors, (ColorDescriptionAttribute descriptor, int index) =>
    {
        ColorName name = (ColorName)index;
        switch (descriptor.ColorType)
        {
            case ColorKind.Preset:
                return new ExpressionGroup(name);
            case ColorKind.Scheme:
                return new SchemeColor(name);
            case ColorKind.System:
                return new SystemColor(name);
            default:
            {
                switch (name)
                {
                    case ColorName.None:
                        return null;
                    case ColorName.Custom:
                        return null;
                    case ColorName.Transparent:
                        // Transparent becomes color 0 with alpha set to 0.0.
                        return new CustomColorSpace(0, new ColorTransform2[] {
                            new ColorTransform2(ColorTransformType.Alpha, 0.0)});
                    default:
                        return null;
                }
            }
        }
    }));
    /// <summary>
    /// The index counts scheme descriptors only, so 141 + index assumes the scheme names are
    /// contiguous from 141; GetSchemeColor subtracts the same offset.
    /// </summary>
    private static readonly ItemList[] schemeColors = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(descriptors, (ColorDescriptionAttribute descriptor) =>
    {
        return descriptor.ColorType == ColorKind.Scheme;
    }), (ColorDescriptionAttribute descriptor, int index) =>
    {
        int value = 141 + index;
        ColorName name = (ColorName)value;
        switch (name)
        {
            case ColorName.ThemeBackground1:
                return new SystemColor(ColorName.SystemWindow);
            case ColorName.ThemeText1:
                return new SystemColor(ColorName.SystemWindowText);
            default:
                // The mask keeps the low 24 bits of the ARGB and drops the top byte.
                return new CustomColorSpace((int)descriptors[value].Argb & 16777215);
        }
    }));
    /// <summary>
    /// After filtering, index + 2 is taken as the name, which holds only if entry 2 comes first and
    /// presets follow it contiguously. ToDictionary throws if two entries share an ARGB value.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<int, ColorName> presetColorsByArgb = System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(descriptors, (ColorDescriptionAttribute descriptor, int index) =>
    {
        return index == 2 || descriptor.ColorType == ColorKind.Preset;
    }), (ColorDescriptionAttribute descriptor, int index) =>
    {
        return new Pair3<int, ColorName>((int)descriptor.Argb, (ColorName)(index + 2));
    }), (Pair3<int, ColorName> pair) =>
    {
        return pair.GetFirst();
    }, (Pair3<int, ColorName> pair) =>
    {
        return pair.GetSecond();
    });
    /// <summary>
    /// Positive entries tint and negative entries shade (see CreateTintShadeVariants);
    /// IsTintShadeFactor compares against exactly these values.
    /// </summary>
    private static readonly double[] tintShadeFactors = new double[] {0.8, 0.6, 0.4, -0.25, -0.5};
    /// <summary>
    /// Maps each non-null color, plus five tint/shade variants of ten base colors, to itself, so
    /// ResolveSchemeColor can swap an equal instance for the canonical one. ToDictionary throws on
    /// equal keys.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<ItemList, ItemList> resolvedColors = System.Linq.Enumerable.ToDictionary(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Concat(System.Linq.Enumerable.Where(colors, (ItemList color) =>
    {
        return color != null;
    }), CreateTintShadeVariants(colors[154], tintShadeFactors)), CreateTintShadeVariants(colors[155], tintShadeFactors)), CreateTintShadeVariants(colors[156], tintShadeFactors)), CreateTintShadeVariants(colors[157], tintShadeFactors)), CreateTintShadeVariants(colors[146], tintShadeFactors)), CreateTintShadeVariants(colors[147], tintShadeFactors)), CreateTintShadeVariants(colors[148], tintShadeFactors)), CreateTintShadeVariants(colors[149], tintShadeFactors)), CreateTintShadeVariants(colors[150], tintShadeFactors)), CreateTintShadeVariants(colors[151], tintShadeFactors)), (ItemList color) =>
    {
        return color;
    });
    public static readonly ColorCatalog Instance = new ColorCatalog();
    /// <summary>
    /// Lazily yields one color per factor. For example, 0.8 gives LumMod 0.2 plus LumOff 0.8, -0.25
    /// gives LumMod 0.75, and 0 returns baseColor unchanged.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<ItemList> CreateTintShadeVariants(ItemList baseColor, System.Collections.Generic.IEnumerable<double> factors)
    {
        foreach (double factor in factors)
        {
            if (factor > 0.0)
            {
                yield return baseColor.Append(new ColorTransform2[] {
                    new ColorTransform2(ColorTransformType.LumMod, 1.0 - factor),
                    new ColorTransform2(ColorTransformType.LumOff, factor)});
            }
            else if (factor < 0.0)
            {
                yield return baseColor.Append(new ColorTransform2[] {
                    new ColorTransform2(ColorTransformType.LumMod, 1.0 + factor)});
            }
            else
            {
                yield return baseColor;
            }
        }
    }
    public static ItemList GetColor(ColorName name)
    {
        return colors[(int)name];
    }
    /// <summary>
    /// Null stays null, and a color not in the table is returned as is, so callers always get
    /// something usable.
    /// </summary>
    public static ItemList ResolveSchemeColor(ItemList color)
    {
        if (color == null)
        {
            return null;
        }
        else
        {
            ItemList resolved;
            if (!resolvedColors.TryGetValue(color, out resolved))
            {
                return color;
            }
            return resolved;
        }
    }
    public static bool IsTintShadeFactor(double factor)
    {
        // Exact double equality, so 0.8000001 is not recognized.
        return System.Array.IndexOf(tintShadeFactors, factor) >= 0;
    }
    public static ColorKind GetColorKind(ColorName name)
    {
        return descriptors[(int)name].ColorType;
    }
    /// <summary>
    /// Unknown ARGB values map to Custom, not None.
    /// </summary>
    public static ColorName FromArgb(int argb)
    {
        ColorName name;
        if (!presetColorsByArgb.TryGetValue(argb, out name))
        {
            return ColorName.Custom;
        }
        return name;
    }
    public static int GetArgb(ColorName name)
    {
        return (int)descriptors[(int)name].Argb;
    }
    public static ItemList GetSchemeColor(ColorName name)
    {
        return schemeColors[(int)name - 141];
    }
    /// <summary>
    /// Returns 0 when the palette has no entry for the descriptor's system name.
    /// </summary>
    public static int GetSystemColorId(ColorName name)
    {
        if (!ColorPalette.TryGetColor(descriptors[(int)name].SystemName, out ColorValue2 value))
        {
            return 0;
        }
        return value.aykk();
    }
    /// <summary>
    /// Names from 154 up are shifted down by 12 first. For example, 154 gives 0 and 146 gives 4.
    /// </summary>
    public static int ToThemeIndex(ColorName name)
    {
        return (int)name - ((int)name >= 154 ? 12 : 0) - 142;
    }
    /// <summary>
    /// The inverse of ToThemeIndex: indexes 0 to 3 map from 154 and the rest from 142, so 4 gives
    /// 146.
    /// </summary>
    public static ColorName FromThemeIndex(int index)
    {
        return (ColorName)((index < 4 ? 154 : 142) + index);
    }
    public ItemList ResolveColor(ColorName name)
    {
        return GetSchemeColor(name);
    }
    public ItemList GetPlaceholderColor()
    {
        return colors[141];
    }
}
