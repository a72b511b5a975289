/// <summary>
/// Carries image encoding settings: horizontal and vertical DPI, resolution units, per-format
/// option objects and a cache of per-producer format metadata. New instances start at 96 pixels per
/// inch. Clone deep-copies the metadata entries and any non-null option objects, so a clone can be
/// changed without touching the source.
/// </summary>
internal sealed class ImageEncoderContext : CopyableValue<ImageEncoderContext>
{
	private double horizontalDpi;

	private double verticalDpi;

	private ResolutionUnit units;

	private EncodingOptions pdfOptions;

	private XmpData svgOptions;

	private Icc tiffOptions;

	private CustomPropertyStore pngOptions;

	private readonly System.Collections.Generic.Dictionary<ICatalog, IChainable> formatMetadata = new System.Collections.Generic.Dictionary<ICatalog, IChainable>();

	public double GetHorizontalDpi()
	{
		return horizontalDpi;
	}

	public void SetHorizontalDpi(double value)
	{
		// Zero or negative values are ignored and the previous value is kept. For example,
		// SetHorizontalDpi(0) on a new context leaves 96.
		if (value > 0.0)
		{
			horizontalDpi = value;
		}
	}

	public double GetVerticalDpi()
	{
		return verticalDpi;
	}

	public void SetVerticalDpi(double value)
	{
		if (value > 0.0)
		{
			verticalDpi = value;
		}
	}

	public ResolutionUnit GetUnits()
	{
		return units;
	}

	public void SetUnits(ResolutionUnit value)
	{
		units = value;
	}

	public EncodingOptions GetPdfOptions()
	{
		return pdfOptions;
	}

	public void SetPdfOptions(EncodingOptions value)
	{
		pdfOptions = value;
	}

	public XmpData GetSvgOptions()
	{
		return svgOptions;
	}

	public void SetSvgOptions(XmpData value)
	{
		svgOptions = value;
	}

	public Icc GetTiffOptions()
	{
		return tiffOptions;
	}

	public void SetTiffOptions(Icc value)
	{
		tiffOptions = value;
	}

	public CustomPropertyStore GetPngOptions()
	{
		return pngOptions;
	}

	public void SetPngOptions(CustomPropertyStore value)
	{
		pngOptions = value;
	}

	/// <summary>
	/// Metadata is created by the producer the first time it is requested and then cached. Later
	/// calls with the same producer return that same object. The cast assumes the producer always
	/// yields TFormatMetadata.
	/// </summary>
	public TFormatMetadata GetFormatMetadata<TFormatMetadata>(IProducer<TFormatMetadata> producer) where TFormatMetadata : class, IChainable
	{
		if (formatMetadata.TryGetValue(producer, out var value))
		{
			return (TFormatMetadata)value;
		}
		TFormatMetadata metadata = producer.__n1045af1bc5b44f757cbac58a();
		formatMetadata[producer] = metadata;
		return metadata;
	}

	public ImageEncoderContext()
	{
		horizontalDpi = 96.0;
		verticalDpi = 96.0;
		SetUnits(ResolutionUnit.PixelsPerInch);
	}

	private ImageEncoderContext(ImageEncoderContext other)
	{
		// The DPI values pass through the positive-only setters.
		SetHorizontalDpi(other.GetHorizontalDpi());
		SetVerticalDpi(other.GetVerticalDpi());
		SetUnits(other.GetUnits());
		foreach (System.Collections.Generic.KeyValuePair<ICatalog, IChainable> item in other.formatMetadata)
		{
			// Each cached metadata entry is cloned, so the copy and the source never share a
			// metadata object.
			formatMetadata.Add(item.Key, item.Value.Clone());
		}
		SetPdfOptions(other.GetPdfOptions()?.Clone());
		SetTiffOptions(other.GetTiffOptions()?.Clone());
		SetPngOptions(other.GetPngOptions()?.Copy());
		SetSvgOptions(other.GetSvgOptions()?.Clone());
	}

	public ImageEncoderContext Clone()
	{
		return new ImageEncoderContext(this);
	}

	internal void ApplyPdfOptions()
	{
		// When no PDF options are set, this does nothing.
		GetPdfOptions()?.apgt(this);
	}
}
