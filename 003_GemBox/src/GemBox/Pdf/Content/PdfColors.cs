/*
 * Defines fixed gray, RGB and CMYK colors and maps any of them back to its field name. The lookup
 * uses PdfColor's default equality in the dictionary.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.Content.Colors;

namespace GemBox.Pdf.Content;

internal static class PdfColors
{
	/// <summary>
	/// Black takes the gray space's initial value rather than a literal component, while the other
	/// gray entries give an explicit level.
	/// </summary>
	public static readonly PdfColor Black = new(PdfDeviceGrayColorSpace.Instance, PdfDeviceGrayColorSpace.Instance.InitialValue);
	public static readonly PdfColor Gray = new(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(0.5));
	public static readonly PdfColor White = new(PdfDeviceGrayColorSpace.Instance, new PdfColorValue1(1));
	public static readonly PdfColor Red = new(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(1, 0, 0));
	public static readonly PdfColor Green = new(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(0, 1, 0));
	public static readonly PdfColor Blue = new(PdfDeviceRGBColorSpace.Instance, new PdfColorValue3(0, 0, 1));
	public static readonly PdfColor Cyan = new(PdfDeviceCMYKColorSpace.Instance, new PdfColorValue4(1, 0, 0, 0));
	public static readonly PdfColor Magenta = new(PdfDeviceCMYKColorSpace.Instance, new PdfColorValue4(0, 1, 0, 0));
	public static readonly PdfColor Yellow = new(PdfDeviceCMYKColorSpace.Instance, new PdfColorValue4(0, 0, 1, 0));

	/// <summary>
	/// Static initializers run in text order, so this table must stay below the color fields. Moved
	/// above them, it would be built from null keys and the type initializer would throw.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<PdfColor, string> names = new()
	{
		{ Black, nameof(Black) },
		{ Gray, nameof(Gray) },
		{ White, nameof(White) },
		{ Red, nameof(Red) },
		{ Green, nameof(Green) },
		{ Blue, nameof(Blue) },
		{ Cyan, nameof(Cyan) },
		{ Magenta, nameof(Magenta) },
		{ Yellow, nameof(Yellow) }
	};

	/// <summary>
	/// Returns null for any color that is not one of the predefined instances above, for example a
	/// custom RGB value.
	/// </summary>
	internal static string? GetName(PdfColor value)
	{
		if (!names.TryGetValue(value, out var name))
		{
			return null;
		}

		return name;
	}
}
