/*
 * A mutable set of export options: resolution and its unit, an optional layout, palette,
 * compression and color profile, and metadata for each format keyed by FormatKey. Duplicate
 * deep-copies every member through the private copy constructor. Apply passes the settings to the
 * layout, if one is set.
 */
using System.Collections.Generic;

internal sealed class ExportSettings : IDeepCopy<ExportSettings>
{
	private readonly Dictionary<FormatKey, CloneableSettings> metadata = new Dictionary<FormatKey, CloneableSettings>();

	private double dpiX;

	private double dpiY;

	private PixelResolutionUnit unit;

	private LayoutOptions? layout;

	private Palette? palette;

	private CompressionOptions? compression;

	private ColorProfile2? colorProfile;

	public ExportSettings()
	{
		// The defaults are 96 × 96 pixels per inch.
		dpiX = 96.0;
		dpiY = 96.0;
		SetUnit(PixelResolutionUnit.PixelsPerInch);
	}

	private ExportSettings(ExportSettings copyFrom)
	{
		SetDpiX(copyFrom.GetDpiX());
		SetDpiY(copyFrom.GetDpiY());
		SetUnit(copyFrom.GetUnit());
		foreach (KeyValuePair<FormatKey, CloneableSettings> item in copyFrom.metadata)
		{
			// Keys are shared between copies, but each metadata value is duplicated so copies do
			// not affect each other.
			metadata.Add(item.Key, item.Value.Duplicate());
		}
		SetLayout(copyFrom.GetLayout()?.Duplicate());
		SetCompression(copyFrom.GetCompression()?.Duplicate());
		SetColorProfile(copyFrom.GetColorProfile()?.Duplicate());
		SetPalette(copyFrom.GetPalette()?.Duplicate());
	}

	public double GetDpiX()
	{
		return dpiX;
	}

	public void SetDpiX(double value)
	{
		// Zero, negative and NaN values are ignored, and the previous resolution is kept. NaN
		// fails the comparison too.
		if (value > 0.0)
		{
			dpiX = value;
		}
	}

	public double GetDpiY()
	{
		return dpiY;
	}

	public void SetDpiY(double value)
	{
		if (value > 0.0)
		{
			dpiY = value;
		}
	}

	public PixelResolutionUnit GetUnit()
	{
		return unit;
	}

	public void SetUnit(PixelResolutionUnit value)
	{
		unit = value;
	}

	public LayoutOptions? GetLayout()
	{
		return layout;
	}

	public void SetLayout(LayoutOptions? value)
	{
		layout = value;
	}

	public Palette? GetPalette()
	{
		return palette;
	}

	public void SetPalette(Palette? value)
	{
		palette = value;
	}

	public CompressionOptions? GetCompression()
	{
		return compression;
	}

	public void SetCompression(CompressionOptions? value)
	{
		compression = value;
	}

	public ColorProfile2? GetColorProfile()
	{
		return colorProfile;
	}

	public void SetColorProfile(ColorProfile2? value)
	{
		colorProfile = value;
	}

	public TFormatMetadata GetOrCreateMetadata<TFormatMetadata>(ProviderBase<TFormatMetadata> format) where TFormatMetadata : class, CloneableSettings
	{
		// The format is cast to FormatKey for both the lookup and the store. A stored value of
		// another type makes the cast throw InvalidCastException.
		if (metadata.TryGetValue((FormatKey)format, out var value))
		{
			return (TFormatMetadata)(object)value;
		}
		// On a miss, the format creates a new instance and it is stored. Later calls with the same
		// format return that same object.
		TFormatMetadata val = format.__n239b4f3a5fcdf641616794a6();
		metadata[(FormatKey)format] = val;
		return val;
	}

	public ExportSettings Duplicate()
	{
		return new ExportSettings(this);
	}

	internal void Apply()
	{
		// Does nothing when no layout is set.
		GetLayout()?.pzx(this);
	}
}
