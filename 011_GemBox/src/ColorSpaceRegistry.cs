/*
 * Resolves a PDF color space value into a ColorSpace. A name is looked up in a table of shared
 * instances for spaces that take no parameters, and an array is passed to bsmq. The key
 * collections of both tables are exposed, and each factory entry receives the whole array.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal static partial class ColorSpaceRegistry
{
	internal static ICollection<BinarySequence> SimpleKeys()
	{
		return ColorSpaceRegistry.simpleSpaces.Keys;
	}

	internal static ICollection<BinarySequence> FactoryKeys()
	{
		return ColorSpaceRegistry.factories.Keys;
	}

	internal static bool TryGetSimple(BinarySequence key, out ColorSpace value)
	{
		return ColorSpaceRegistry.simpleSpaces.TryGetValue(key, out value);
	}

	/// <summary>
	/// Example: a name equal to the gray space's key returns GrayColorSpace.Instance. An unknown
	/// name breaks out of the switch and, like any other value kind, returns null.
	/// </summary>
	internal static ColorSpace Resolve(PdfValue value)
	{
		switch (value.__nf4a2788f9aeacdc340dc7741())
		{
		case ValueKind.Name:
			ColorSpace result;
			if (ColorSpaceRegistry.TryGetSimple((BinarySequence)value, out result))
			{
				return result;
			}
			break;
		case ValueKind.Array:
			return ColorSpaceRegistry.bsmq((PdfArray)value);
		}
		return null;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<BinarySequence, ColorSpace> simpleSpaces = new Dictionary<BinarySequence, ColorSpace>
	{
		{ GrayColorSpace.Instance.colorSpace, GrayColorSpace.Instance },
		{ DeviceRgbColorSpace.Instance.colorSpaceModel, DeviceRgbColorSpace.Instance },
		{ DeviceCmykColorSpace.Instance.ColorSpaceInfo, DeviceCmykColorSpace.Instance },
		{ PatternColorSpace.Instance.descriptor, PatternColorSpace.Instance }
	};

	/// <summary>
	/// Each builder takes the complete array, name included; one entry ignores the array and
	/// returns the shared CMYK instance.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<BinarySequence, Func<PdfArray, ColorSpace>> factories = new Dictionary<BinarySequence, Func<PdfArray, ColorSpace>>
	{
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.CalGray), array => new CalGrayColorSpace(array) },
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.CalRGB), array => new CalRgbColorSpace(array) },
		{ BinarySequence.Intern(StringTable.bvwc(-1060957981)), array => DeviceCmykColorSpace.Instance },
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.Lab), array => new LabColorSpace(array) },
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.ICCBased), array => new IccBasedColorSpace(array) },
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.Indexed), array => new IndexedColorSpace(array) },
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.Pattern), array =>
			{
				// A Pattern array with exactly one element reuses the shared pattern instance; any
				// other length builds an hek from the array.
				if (array.Count != 1)
				{
					return new hek(array);
				}
				return PatternColorSpace.Instance;
			}
		},
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.Separation), array => new SeparationSpace(array) },
		{ EnumMapper.ToInvCode<ColorSpaceKind>(ColorSpaceKind.DeviceN), array => new DeviceNSpace(array) }
	};
}
