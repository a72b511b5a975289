/*
 * Wraps a PDF Indexed colour-space array and maps palette indices to colours of its base space.
 * The base space comes from element 1 and is cached. The lookup data at element 3 may be a stream
 * or a string and is decoded to bytes. CreateIndexed and FromColors build a new four-element
 * array, with FromColors choosing a gray, RGB or ICC base from the palette. ToColors turns gray or
 * RGB lookups back into a palette. The conversion overrides resolve an index through buah() and
 * hand the result to the base space.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class IndexedColorSpace : ColorSpace3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfArray array;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorSpace3 baseColorSpace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ColorComponents[] lookupColors;

	internal IndexedColorSpace(PdfArray original) : base()
	{
		array = original;
		// Stores this instance in the array's cyty field, linking the array back to its colour
		// space.
		array.cyty = this;
	}

    /// <summary>
    /// Requirements for array elements 1 (base), 2 and 3 (lookup), each marked Required.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper baseRequirement =
        new RequirementWrapper(PdfObjectType2.NameOrArray, 164, PdfRequirement.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper hivalRequirement =
        new RequirementWrapper(PdfObjectType2.Number, 164, PdfRequirement.Required, null);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly RequirementWrapper lookupRequirement =
        new RequirementWrapper(PdfObjectType2.StringOrStream, 164, PdfRequirement.Required, null);

    [SpecialName]
	public override ColorSpaceKind GetFamily() => ColorSpaceKind.Indexed;

	[SpecialName]
	public override int GetComponentCount() => 1;

	/// <summary>
	/// For example, an RGB base reporting 3 gives max(1, 3) = 3.
	/// </summary>
	[SpecialName]
	internal override int GetMaxComponents()
		=> Math.Max(GetComponentCount(), GetBase().GetMaxComponents());

	[SpecialName]
	internal override ComponentKind[] GetDomains()
	{
		return new ComponentKind[] { new ComponentKind(0d, buad(), true) };
	}

	[SpecialName]
	internal override ColorComponents GetDefaultValue() => ColorSpaces.txk;

	[SpecialName]
	internal override Operand GetArray() => array;

	internal override DataSource2 Source => array;

	private Operand GetLookup()
	{
		return array.cdlk(3, lookupRequirement);
	}

	internal static IndexedColorSpace CreateIndexed(ColorSpace3 baseCS, int hival, byte[] lookup, int count)
	{
		// Elements are added in fixed order: family name, base array, hival, lookup. GetLookup and
		// GetBase read them back by index 3 and 1.
		var result = PdfArray.cdkw(4);

		result.Add(EnumConverter.aqzf(ColorSpaceKind.Indexed));
		result.Add(baseCS.GetArray());
		result.Add(CachedNumber.FromInt32(hival));
		// Only the first count bytes of lookup are written, as a hexadecimal string.
		result.Add(ByteSequence.FromSegment(StringEncodingKind.Hexadecimal, new ByteSlice(0, count, lookup)));

		return new IndexedColorSpace(result);
	}

	internal ColorSpace3 GetBase()
	{
		// Resolved on first use and cached in baseColorSpace, so later calls return the same
		// instance.
		return baseColorSpace ??= AlternateFactory.boku(array.cdlk(1, baseRequirement));
	}

	internal byte[] DecodeLookup(out int ncomps, out ColorSpace3 cs)
	{
		// ncomps is buad() + 1, and ToColors uses it as the number of palette entries.
		ncomps = buad() + 1;
		cs = GetBase();

		byte[] lookup = null;
		Operand lookupObject = GetLookup();
		if (lookupObject is DecodeContext2 stream)
		{
            using var streamStream = stream.cwct(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default);

            lookup = StreamExtensions3.ToByteArray(streamStream);
		}
		else if (lookupObject is ByteSequence str)
		{
			lookup = str.GetSegment().ToArray();
		}

		// Stays null when element 3 is neither a stream nor a string.
		return lookup;
	}

	internal override bool __ne3fe525e661e4ab6d8a5533b(ColorComponents value, out double l, out double a, out double b)
	{
		// The component is mapped into 0..buad() and rounded to nearest by adding 0.5 before
		// truncation, so 2.6 selects entry 3.
		int index = (int)(ColorSpace3.bsvl(value[0], new ComponentKind(0d, buad(), true)) + 0.5);

		// We know that ColorSpace of indexed color is base color space.
		return GetBase().__ne3fe525e661e4ab6d8a5533b(buah()[index], out l, out a, out b);
	}

	internal override string __n90d3a8acafe5c7b5ac796dff(int index)
	{
		return ResourceStrings.GetString(-1865349901);
	}

	internal override bool? __nb320cd62ddb3999c01160584(ColorComponents value)
	{
		// We know that ColorSpace of indexed color is base color space.
		return GetBase().__nb320cd62ddb3999c01160584(buah()[(int)value[0]]);
	}

	internal override ColorComponents __nb83d0072abfc17b7bf5bd9e4(ColorComponents value)
	{
		// We know that ColorSpace of indexed color is base color space.
		return buah()[(int)value[0]];
	}

	internal static IndexedColorSpace FromColors(ColorValue2[] palette, byte[] background, bool knockout)
	{
		// Get the color components.
		var colorComponents = new byte[palette.Length * 3];
		for (int i = 0, k = 0; i < palette.Length; i++, k += 3)
		{
			// Only the r, g and b outputs are kept; the first output is discarded.
			palette[i].aykj(out _, out byte r, out byte g, out byte b);

			colorComponents[k] = r;
			colorComponents[k + 1] = g;
			colorComponents[k + 2] = b;
		}

		ColorSpace3 baseSpace;
		// If it has no background being used.
		if (background == null)
		{
			// Check if indexed color is Gray where R = G and G = B for all indices.
			bool isGray = true;
			// Stops at the first entry whose G or B differs from its R.
			for (int i = 0; i < colorComponents.Length; i += 3)
			{
				byte r = colorComponents[i];
				if (colorComponents[i + 1] != r ||
					colorComponents[i + 2] != r)
				{
					isGray = false;
					break;
				}
			}
			if (isGray)
			{
				// Use only R value as gray value, discarding G and B values.
				for (int i = 0, n = 0; i < colorComponents.Length; i += 3, n++)
				{
					colorComponents[n] = colorComponents[i];
				}
				System.Array.Resize(ref colorComponents, colorComponents.Length / 3);

				baseSpace = ColorSpace3.bsvf();
			}
			else
			{
				baseSpace = ColorSpace3.bsvg();
			}
		}
		else
		{
			// Any background yields a 3-component ICC-based base, so gray detection is skipped and
			// all three bytes per entry stay.
			baseSpace = IccBasedColorSpace.Create(3, background, knockout);
		}

		// hival is the highest palette index, palette.Length - 1.
		return CreateIndexed(baseSpace, palette.Length - 1, colorComponents, colorComponents.Length);
	}

	internal ColorValue2[] ToColors()
	{
		var colors = DecodeLookup(out int ncomps, out ColorSpace3 cosp);
		var palette = new ColorValue2[ncomps];
		var kind = cosp.GetFamily();
		// Gray and 1-component ICC bases read one byte per entry; RGB and 3-component ICC bases
		// read three. Any other base returns null.
		if (kind == ColorSpaceKind.DeviceGray || (kind == ColorSpaceKind.ICCBased && cosp.GetComponentCount() == 1))
		{
			for (int i = 0; i < palette.Length; i++)
			{
				byte gray = colors[i];
				palette[i] = new ColorValue2(255, gray, gray, gray);
			}
		}
		else if (kind == ColorSpaceKind.DeviceRGB || (kind == ColorSpaceKind.ICCBased && cosp.GetComponentCount() == 3))
		{
			for (int i = 0, k = 0; i < palette.Length; i++, k += 3)
			{
				// Convert the RGB values to scaled (0 to 255) byte array form.
				palette[i] = new ColorValue2(255, colors[k], colors[k + 1], colors[k + 2]);
			}
		}
		else
		{
			palette = null;
		}

		return palette;
	}
}
