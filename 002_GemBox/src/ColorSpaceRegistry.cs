/*
 * Turns PDF color-space operands into PdfColorSpace objects. A bare name is looked up in a fixed
 * table of shared device and pattern instances. An array operand is handed to CreateColorSpace,
 * and a second table maps color-space family names to functions that build a color space from the
 * whole array. Both tables are filled once by static initializers, and two methods expose their
 * key sets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

internal static partial class ColorSpaceRegistry
{
    /// <summary>
    /// These shared instances are what a bare name resolves to, so the same object is handed out on
    /// every lookup of that name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<PdfName, PdfColorSpace> namedColorSpaces = new Dictionary<PdfName, PdfColorSpace>()
    {
        { DeviceGrayColorSpace.Instance.colorSpaceName, DeviceGrayColorSpace.Instance },
        { DeviceRgbColorSpace.Instance.NameObject, DeviceRgbColorSpace.Instance },
        { DeviceCmykColorSpace.Instance.NameObject, DeviceCmykColorSpace.Instance },
        { PatternColorSpaces.Instance.NameObject, PatternColorSpaces.Instance },
    };

    /// <summary>
    /// Each function receives the whole array operand. Most build a new object from it, while the
    /// CMYK entry ignores the array and returns the shared instance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<PdfName, Func<PdfArray, PdfColorSpace>> colorSpaceFactories = new Dictionary<PdfName, Func<PdfArray, PdfColorSpace>>()
    {
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.CalGray), array => new CalGraySpace(array) },
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.CalRGB), array => new CalRgbColorSpace(array) },
        { PdfName.Create(ResourceStrings.ResolveString(1898164674)), array => DeviceCmykColorSpace.Instance },
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.Lab), array => new PdfLabColorSpace(array) },
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.ICCBased), array => new IccBasedColorSpace(array) },
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.Indexed), array => new IndexedColorSpace(array) },
        {
            EnumHelper.ToPdfName(PdfColorSpaceFamily.Pattern), array =>
            {
                // A one-element array such as [/Pattern] maps to the shared pattern instance. A
                // longer one such as [/Pattern /DeviceRGB] gets a new PatternWithBaseColorSpace
                // built from it.
                if (array.Count != 1)
                    return new PatternWithBaseColorSpace(array);
                return PatternColorSpaces.Instance;
            }
        },
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.Separation), array => new SeparationColorSpace(array) },
        { EnumHelper.ToPdfName(PdfColorSpaceFamily.DeviceN), array => new DeviceNColorSpace(array) },
    };

    /// <summary>
    /// Dictionary.Keys is a live view of the table, not a copy.
    /// </summary>
    internal static ICollection<PdfName> GetColorSpaceNames()
    {
        return namedColorSpaces.Keys;
    }

    internal static ICollection<PdfName> GetColorSpaceFactoryNames()
    {
        return colorSpaceFactories.Keys;
    }

    internal static bool TryGetColorSpace(PdfName name, out PdfColorSpace colorSpace)
    {
        return namedColorSpaces.TryGetValue(name, out colorSpace);
    }

    /// <summary>
    /// Only names and arrays can resolve, and the casts below rely on ObjectType matching the
    /// object's actual type.
    /// </summary>
    internal static PdfColorSpace GetColorSpace(PdfBasicObject value)
    {
        switch (value.ObjectType)
        {
            case PdfBasicObjectType.Name:
                // A name missing from namedColorSpaces breaks out and ends in null, not an
                // exception.
                if (TryGetColorSpace((PdfName)value, out PdfColorSpace colorSpace))
                    return colorSpace;
                break;
            case PdfBasicObjectType.Array:
                return CreateColorSpace((PdfArray)value);
        }

        // Any other object type, such as a number or dictionary, also yields null.
        return null;
    }
}
