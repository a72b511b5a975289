/*
 * Turns a PDF color space object into a PdfColorSpace instance. The object is either a bare name
 * or an array whose first element is a family name. Bare names resolve only through a table of
 * shared singleton instances. Arrays first reuse a color space already attached to the array, then
 * try a table of factories that build a color space from the array, then fall back to the
 * singleton table. When nothing matches, the result is null.
 */
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Colors;

internal static class PdfColorSpaces
{
	internal static PdfColorSpace FromArray(PdfArray array)
	{
		// Returns the color space already attached to this array instead of building another one;
		// the cast assumes that whatever is attached is a PdfColorSpace.
		if (array.AttachedObject != null)
		{
			return (PdfColorSpace) array.AttachedObject;
		}
		var name = array.GetValue<PdfName>(0, PdfColorSpace.NameItemInfo);
		if (arraySpaces.TryGetValue(name, out var factory))
		{
			return factory(array);
		}
		// An array such as [/DeviceRGB] has no factory, so it resolves to the same singleton that
		// the bare name /DeviceRGB would.
		if (TryFromName(name, out var colorSpace))
		{
			return colorSpace;
		}
		return null;
	}

	/// <summary>
	/// Any object that is neither a name nor an array yields null, as does an unknown name.
	/// </summary>
	internal static PdfColorSpace FromNameOrArray(PdfBasicObject nameOrArray) =>
		nameOrArray.ObjectType switch
		{
			PdfBasicObjectType.Name => TryFromName((PdfName) nameOrArray, out var colorSpace) ? colorSpace : null,
			PdfBasicObjectType.Array => FromArray((PdfArray) nameOrArray),
			_ => null,
		};

	internal static bool TryFromName(PdfName name, out PdfColorSpace value) =>
		nameSpaces.TryGetValue(name, out value);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static ICollection<PdfName> NameSpacesNames => nameSpaces.Keys;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static ICollection<PdfName> ArraySpacesNames => arraySpaces.Keys;

	// PdfColorSpaceFamily.Separation and PdfColorSpaceFamily.DeviceN are not singleton color spaces.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly IDictionary<PdfName, PdfColorSpace> nameSpaces = new Dictionary<PdfName, PdfColorSpace>()
	{
		{PdfDeviceGrayColorSpace.Instance.name, PdfDeviceGrayColorSpace.Instance},
		{PdfDeviceRGBColorSpace.Instance.name, PdfDeviceRGBColorSpace.Instance},
		{PdfDeviceCMYKColorSpace.Instance.name, PdfDeviceCMYKColorSpace.Instance},
		{PdfPatternColorSpace.Instance.name, PdfPatternColorSpace.Instance},
	};

	/// <summary>
	/// CalCMYK builds nothing new and maps straight to the DeviceCMYK singleton. A one-element
	/// [/Pattern] array maps to the plain pattern singleton, while a longer array, which also names
	/// an underlying space, gets its own uncolored tiling pattern color space.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly IDictionary<PdfName, Func<PdfArray, PdfColorSpace>> arraySpaces =
		new Dictionary<PdfName, Func<PdfArray, PdfColorSpace>>()
		{
			{
				PdfEnum.GetName(PdfColorSpaceFamily.CalGray),
				array => new PdfCalGrayColorSpace(array)
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.CalRGB),
				array => new PdfCalRGBColorSpace(array)
			},
			{
				PdfName.Intern("CalCMYK"),
				array => PdfDeviceCMYKColorSpace.Instance
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.Lab),
				array => new PdfLabColorSpace(array)
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.ICCBased),
				array => new PdfICCBasedColorSpace(array)
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.Indexed),
				array => new PdfIndexedColorSpace(array)
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.Pattern),
				array => array.Count != 1
					? new PdfUncoloredTilingPatternColorSpace(array)
					: PdfPatternColorSpace.Instance
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.Separation),
				array => new PdfSeparationColorSpace(array)
			},
			{
				PdfEnum.GetName(PdfColorSpaceFamily.DeviceN),
				array => new PdfDeviceNColorSpace(array)
			},
		};
}
