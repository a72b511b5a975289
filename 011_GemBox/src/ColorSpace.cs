/*
 * Models a color space as a node that can be resolved and imported between documents. It also
 * turns color components into RGB, text and graphics operators. Device spaces come from shared
 * instances. Spaces backed by an array are obtained through ColorSpaceRegistry.GetOrCreate, both
 * when parsed by FromCore and after Resolve or Transform moves the array. Create picks a space for
 * decoded image data from its color model and an optional ICC profile, falling back to device or
 * default spaces when the profile is missing or disagrees with the model. Subclasses supply the
 * component count, component names, RGB conversion and the name-or-array value that decides
 * whether a space is named.
 */
using System.IO;

internal abstract class ColorSpace : ViewNodeBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly DecodeRange[][] defaultRanges = new DecodeRange[5][]
	{
		null,
		new DecodeRange[1] { DecodeRange.Unit },
		null,
		new DecodeRange[3]
		{
			DecodeRange.Unit,
			DecodeRange.Unit,
			DecodeRange.Unit
		},
		new DecodeRange[4]
		{
			DecodeRange.Unit,
			DecodeRange.Unit,
			DecodeRange.Unit,
			DecodeRange.Unit
		}
	};

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly TypedEntry NameEntry = new TypedEntry(PdfObjectType.Name, 152, ReferenceFlags.Required);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected static readonly TypedEntry DictionaryEntry = new TypedEntry(PdfObjectType.Dictionary, 152, ReferenceFlags.Required);

	public abstract ColorSpaceKind GetValue();

	public abstract int GetComponentCount();

	internal abstract Color3 GetComponents();

	internal abstract PdfValue GetColorSpaceName();

	internal abstract bool TryGetRgb(Color3 color, out double red, out double green, out double blue);

	internal abstract string GetComponentName(int index);

	private protected ColorSpace()
	{
	}

	public static ColorSpace CreateGray()
	{
		return GrayColorSpace.Instance;
	}

	public static ColorSpace CreateRgb()
	{
		return DeviceRgbColorSpace.Instance;
	}

	public static ColorSpace CreateCmyk()
	{
		return DeviceCmykColorSpace.Instance;
	}

	public static ColorSpace CreatePattern()
	{
		return PatternColorSpace.Instance;
	}

	internal virtual bool IsSpecial()
	{
		return false;
	}

	/// <summary>
	/// Defaults to one sample per component; subclasses may report a different count.
	/// </summary>
	internal virtual int GetSampleCount()
	{
		return GetComponentCount();
	}

	internal virtual DecodeRange[] GetDefaultRanges()
	{
		// Counts with a prebuilt entry return the shared array, so callers must not write into it
		// or every later call would see the change. Any other count, such as 2 or 5, gets a fresh
		// array filled with Unit ranges.
		int componentCount = GetComponentCount();
		if (componentCount < defaultRanges.Length)
		{
			DecodeRange[] ranges = defaultRanges[componentCount];
			if (ranges != null)
			{
				return ranges;
			}
		}
		DecodeRange[] result = new DecodeRange[componentCount];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = DecodeRange.Unit;
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsNamed()
	{
		// A space counts as named when its value is a name rather than an array; Resolve,
		// Transform and GetHashCode all branch on this.
		return GetColorSpaceName().GetObjectKind() == ValueKind.Name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override ColorValue GetCachedValue()
	{
		return base.GetCachedValue();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetCachedValue(ColorValue value)
	{
		base.SetCachedValue(value);
	}

	public static ColorSpace FromCore(PdfArray array)
	{
		// Rejects null before the registry lookup, which returns a space for the array.
		Guard2.ThrowIfNull(array, StringTable.GetString(-1060892501));
		return ColorSpaceRegistry.GetOrCreate(array);
	}

	internal virtual bool TryGetRgbBytes(Color3 color, out byte red, out byte green, out byte blue)
	{
		double redValue;
		double greenValue;
		double blueValue;
		// On failure all three bytes are set to zero, so callers must check the return value
		// rather than read the bytes as black.
		bool result = TryGetRgb(color, out redValue, out greenValue, out blueValue);
		if (result)
		{
			red = BackgroundType.ToByte(redValue);
			green = BackgroundType.ToByte(greenValue);
			blue = BackgroundType.ToByte(blueValue);
		}
		else
		{
			red = 0;
			green = 0;
			blue = 0;
		}
		return result;
	}

	private protected static double Clamp(double value, DecodeRange range)
	{
		// Caps at the maximum first, then raises to the minimum. For value 1.5 in a range 0 to 1
		// this gives 1, and for -0.2 it gives 0.
		return System.Math.Max(System.Math.Min(value, range.Maximum), range.Minimum);
	}

	internal virtual bool IsDefaultValue(Color3 color)
	{
		// A color matches this space's default only if it has exactly this space's component count
		// and carries no pattern.
		if (color.GetComponentCount() == GetComponentCount())
		{
			return color.Pattern == null;
		}
		return false;
	}

	internal virtual System.Nullable<bool> IsBlackOrWhite(Color3 color)
	{
		// Returns true only for RGB of exactly 0,0,0 and false only for exactly 1,1,1. Any other
		// result, such as 0.999, or a failed conversion gives null.
		if (TryGetRgb(color, out var red, out var green, out var blue))
		{
			if (red == 0.0 && green == 0.0 && blue == 0.0)
			{
				return true;
			}
			if (red == 1.0 && green == 1.0 && blue == 1.0)
			{
				return false;
			}
		}
		return null;
	}

	internal virtual Color3 Normalize(Color3 color)
	{
		return color;
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}

	public sealed override bool Equals(object obj)
	{
		// Sealed here together with GetHashCode, so every subclass shares one equality rule.
		return this == obj;
	}

	public sealed override int GetHashCode()
	{
		// Array-based spaces use the base hash, while named spaces hash by their kind, so equal
		// kinds give equal hashes.
		if (GetColorSpaceName().GetObjectKind() != ValueKind.Name)
		{
			return base.GetHashCode();
		}
		return GetValue().GetHashCode();
	}

	internal string FormatValue(Color3 color, string format, System.IFormatProvider provider)
	{
		// A null color yields an empty string rather than throwing.
		if (color == null)
		{
			return string.Empty;
		}
		// Components are written in order with their names. Each number uses the given format and
		// provider, while the surrounding template uses the invariant culture.
		System.Text.StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
		for (int i = 0; i < GetComponentCount(); i++)
		{
			stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString(-1060958075), GetComponentName(i), color[i].ToString(format, provider));
		}
		if (color.Pattern != null)
		{
			stringBuilder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetString(-1060958057), color.Pattern.ToString());
		}
		else
		{
			// Without a pattern the last two characters of the built text are cut off; with a
			// pattern they stay and the pattern text follows.
			stringBuilder.Length -= 2;
		}
		return StringBuilderPool.ToStringAndRelease(stringBuilder);
	}

	private protected sealed override ViewNodeBase ResolveCore(PdfDocument document)
	{
		return Resolve(document);
	}

	internal ColorSpace Resolve(PdfDocument document)
	{
		// Named spaces need no resolving and are returned as is.
		if (IsNamed())
		{
			return this;
		}
		// Non-named values are treated as arrays. If MoveTo yields a resolved array, the registry
		// supplies the matching space; otherwise this instance is kept.
		if (ViewNodeBase.MoveTo((PdfArray)(object)GetColorSpaceName(), document, true, out var resolved))
		{
			return ColorSpaceRegistry.GetOrCreate((PdfArray)(object)resolved);
		}
		return this;
	}

	internal ColorSpace Transform(AttachMode mode)
	{
		PdfValue name = GetColorSpaceName();
		// As in Resolve, named spaces are returned unchanged. Only array-based ones are imported
		// through the mode and looked up again in the registry.
		if (name.GetObjectKind() == ValueKind.Name)
		{
			return this;
		}
		PdfArray array = (PdfArray)(object)name;
		return ColorSpaceRegistry.GetOrCreate((PdfArray)(object)mode.Import((ObjectSource)array));
	}

	internal virtual void WriteFillColor(IGraphicsContext context, bool setColorSpace, bool setValues, Color3 color)
	{
		// With setColorSpace, the space is passed to the context through DrawImageMask before any
		// values are written. Without it, only the values are written, and only when setValues is
		// set.
		if (setColorSpace)
		{
			context.DrawImageMask(this);
			if (setValues)
			{
				WriteFillValues(context, color);
			}
		}
		else if (setValues)
		{
			WriteFillValues(context, color);
		}
	}

	internal virtual void WriteStrokeColor(IGraphicsContext context, bool setColorSpace, bool setValues, Color3 color)
	{
		// Follows the same order as WriteFillColor, but the stroke path passes the space through
		// DrawImage and the values through WriteStrokeValues.
		if (setColorSpace)
		{
			context.DrawImage(this);
			if (setValues)
			{
				WriteStrokeValues(context, color);
			}
		}
		else if (setValues)
		{
			WriteStrokeValues(context, color);
		}
	}

	private protected virtual void WriteFillValues(IGraphicsContext context, Color3 color)
	{
		context.SetPositions(color);
	}

	private protected virtual void WriteStrokeValues(IGraphicsContext context, Color3 color)
	{
		context.SetDashPattern(color);
	}

	internal static ColorSpace Create(ColorModel model, BackgroundType[] palette, byte[] profile, bool compressed)
	{
		// Gray and RGB use an ICC-based space of 1 or 3 components when the profile matches, and
		// the device space otherwise. CMYK falls back to IccBasedColorSpace.CreateDefault instead
		// of a device CMYK space. Indexed delegates to the palette, and any other model returns
		// null.
		switch (model)
		{
		case ColorModel.Gray:
			if (!ShouldIgnoreProfile(model, profile, compressed))
			{
				return IccBasedColorSpace.Create(1, profile, compressed);
			}
			return CreateGray();
		case ColorModel.Rgb:
			if (!ShouldIgnoreProfile(model, profile, compressed))
			{
				return IccBasedColorSpace.Create(3, profile, compressed);
			}
			return CreateRgb();
		case ColorModel.Cmyk:
			if (!ShouldIgnoreProfile(model, profile, compressed))
			{
				return IccBasedColorSpace.Create(4, profile, compressed);
			}
			return IccBasedColorSpace.CreateDefault();
		case ColorModel.Indexed:
			return IndexedColorSpace.CreateFromPalette(palette, profile, compressed);
		default:
			return null;
		}
	}

	private static bool ShouldIgnoreProfile(ColorModel model, [System.Diagnostics.CodeAnalysis.NotNullWhen(false)] byte[] profile, bool compressed)
	{
		// No profile means the model's fallback space is used.
		if (profile == null)
		{
			return true;
		}
		if (compressed)
		{
			// A compressed profile is inflated by writing it as the encoded content of a
			// Flate-filtered stream and reading that stream back decoded.
			PdfStream pdfStream = PdfStream.CreateAndRegister();
			pdfStream.GetPrimaryAccessor().SetFilter(FilterName.FlateDecode);
			using (Stream stream = pdfStream.OpenStream(StreamAccess.Write, DecodeMode.Encoded, ImageLoadOptions.Default))
			{
				stream.Write(profile, 0, profile.Length);
			}
			using Stream decodedStream = pdfStream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default);
			profile = StreamHelper.ReadToEnd(decodedStream);
		}
		IccHeader header = new IccHeader(profile);
		// The profile is ignored when its header reports a different color space. For example, an
		// RGB model with a profile whose header says gray ends up as device RGB.
		return !(model == header.GetColorSpace());
	}
}
