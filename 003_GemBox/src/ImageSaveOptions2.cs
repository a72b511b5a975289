/*
 * Holds encoder settings as plain fields and encodes an image frame with them. The getter and
 * setter of each field have different names: GetIndent reads what SetBufferSize writes, and
 * GetAlignment reads what SetQuality writes, so pair them by field rather than by name. Save wraps
 * this object in dra, builds fzc from the frame's layout and context, and runs EncoderRunner.cdiy.
 */
using System;
using System.IO;

internal sealed class ImageSaveOptions2 : Encoder, IPropertyBag
{
	private AlignmentMode? quality;

	private BorderSpec? filter;

	private FilterType2? compression;

	private BrushSpec compressionLevel;

	private int bufferSize;

	private float? gamma;

	private ContextType palette;

	private byte threshold;

	private ShadowSpec? background;

	private ChunkSkipFlags? dpi;

	private bool interlaced;

	private ThemeSpec metadata;

	/// <summary>
	/// Nullable settings start as null, meaning unset. compressionLevel starts at Level6,
	/// bufferSize at 1024, threshold at 255 and interlaced at false.
	/// </summary>
	public ImageSaveOptions2()
	{
		quality = null;
		filter = null;
		compression = null;
		compressionLevel = BrushSpec.Level6;
		bufferSize = 1024;
		gamma = null;
		palette = null;
		threshold = byte.MaxValue;
		background = null;
		dpi = null;
		interlaced = false;
		metadata = null;
	}

	public AlignmentMode? GetAlignment()
	{
		return quality;
	}

	public void SetQuality(AlignmentMode? a)
	{
		quality = a;
	}

	public BorderSpec? GetBorder()
	{
		return filter;
	}

	public void SetFilter(BorderSpec? a)
	{
		filter = a;
	}

	public FilterType2? GetFont()
	{
		return compression;
	}

	public void SetCompression(FilterType2? a)
	{
		compression = a;
	}

	public BrushSpec GetBrush()
	{
		return compressionLevel;
	}

	public void SetCompressionLevel(BrushSpec a)
	{
		compressionLevel = a;
	}

	public int GetIndent()
	{
		return bufferSize;
	}

	public void SetBufferSize(int a)
	{
		bufferSize = a;
	}

	public float? GetGamma()
	{
		return gamma;
	}

	public void SetGamma(float? a)
	{
		gamma = a;
	}

	public ContextType GetPaint()
	{
		return palette;
	}

	public void SetPalette(ContextType a)
	{
		palette = a;
	}

	public byte GetLevel()
	{
		return threshold;
	}

	public void SetThreshold(byte a)
	{
		threshold = a;
	}

	public ShadowSpec? GetShadow()
	{
		return background;
	}

	public void SetBackground(ShadowSpec? a)
	{
		background = a;
	}

	public ChunkSkipFlags? GetPattern()
	{
		return dpi;
	}

	public void SetDpi(ChunkSkipFlags? a)
	{
		dpi = a;
	}

	public bool IsEnabled()
	{
		return interlaced;
	}

	public void SetInterlaced(bool a)
	{
		interlaced = a;
	}

	public ThemeSpec GetTheme()
	{
		return metadata;
	}

	public void SetMetadata(ThemeSpec a)
	{
		metadata = a;
	}

	/// <summary>
	/// dst is disposed in the finally block, so it is released even when encoding throws.
	/// </summary>
	public void Save<TPixel>(ImageFrame<TPixel> frame, Stream stream) where TPixel : unmanaged, IPixel<TPixel>
	{
		fzc dst = new fzc(CodecExtensions.GetContextLayout(frame), CodecExtensions.GetContext((EncoderHost)frame), new dra(this));
		try
		{
			EncoderRunner.cdiy<TPixel>(dst, frame, stream);
		}
		finally
		{
			((IDisposable)dst).Dispose();
		}
	}
}
