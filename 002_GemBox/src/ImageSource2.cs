/*
 * Immutable description of a bitmap image held as a stream with its format, tag, data key, crop
 * and brightness, exposed through three image interfaces. Size and resolution are measured from
 * the stream on first request and then cached. WithCrop and WithBrightness return new instances
 * that share the same stream and key. Equality and hashing go through the default bitmap cache
 * comparer.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Drawing.Imaging;

internal sealed class ImageSource2 : ImageBase, BitmapImageSource, ImageSource3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object dataKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object tag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageFormat2 format;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream stream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double brightness;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EdgeThickness crop;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DoubleSize size; // Lazy.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double resolution; // Lazy.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool sizePending = true;

	public ImageSource2(object dataKey, object tag, ImageFormat2 format, Stream stream, EdgeThickness crop = default(EdgeThickness), double brightness = 0)
	{
		this.dataKey = dataKey; this.tag = tag; this.format = format; this.stream = stream; this.crop = crop; this.brightness = brightness;
	}

	public override object DataKey => dataKey;

	public override DoubleSize Size
	{
		get
		{
			if (sizePending)
			{
				LoadSize();
			}
			return size;
		}
	}

	public override EdgeThickness Crop => crop;

	/// <summary>
	/// The copy starts with sizePending true and measures the stream again on first use.
	/// </summary>
	public override ImageBase WithCrop(EdgeThickness value) => new ImageSource2(dataKey, tag, format, stream, value, brightness);

	/// <summary>
	/// Brightness adds up: applying 0.2 and then -0.1 gives 0.1.
	/// </summary>
	public override ImageBase WithBrightness(double value) => new ImageSource2(dataKey, tag, format, stream, crop, brightness + value);

	public override int GetHashCode() => BitmapCache.Comparers.DefaultComparer.GetHashCode(this);
	public override bool Equals(ImageBase other) => BitmapCache.Comparers.DefaultComparer.Equals(this, other as ImageSource2);

	public override string ToString(string format, IFormatProvider provider)
	{
		// The format parameter here is the format string; this.format is the image format field.
		return string.Format(provider, ResourceStrings.ResolveString(1898296004), tag.ToString(), this.format.ToString());
	}

	private void LoadSize()
	{
		// One call yields both size and resolution, so one load serves both cached fields; it
		// reads from the shared stream.
		size = EncoderChain.NativeFirstChain.baeo(stream, out resolution);
		sizePending = false;
	}

	object ImageSource3.DataKey => DataKey;
	ImageFormat2 ImageSource3.GetFormat() => format;
	Stream ImageSource3.GetStream() => stream;
	double ImageSource3.GetWidth() => Size.GetWidth();
	double ImageSource3.GetHeight() => Size.GetHeight();
	double ImageSource3.GetResolution() { if (sizePending) { LoadSize(); } return resolution; }

	object BitmapImageSource.GetTag() => tag;
	EdgeThickness BitmapImageSource.Crop => crop;
	/// <summary>
	/// Zero brightness means no effects; any other value goes into LumBrightness.
	/// </summary>
	BitmapEffects BitmapImageSource.GetEffects() => brightness == 0 ? BitmapEffects.None : new BitmapEffects { LumBrightness = brightness };
	string BitmapImageSource.GetAltText() => null;
	string BitmapImageSource.GetTitle() => null;
	int? BitmapImageSource.GetFrameIndex() => default(int?);
}
