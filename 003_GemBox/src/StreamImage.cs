/*
 * Wraps an image stream as a drawable element. The size comes from parsing the stream on first
 * request, drawing hands the stream and options to MetafileRenderer, and WithCrop returns a copy
 * that shares the key, stream and options.
 */
using System;
using System.Diagnostics;
using System.IO;
internal sealed class StreamImage : DrawableElement
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object dataKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream stream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ClipPath crop;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderOptions2 options;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ImageSize size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool sizePending = true;

	public override object DataKey => dataKey;

	public override ImageSize Size
	{
		get
		{
			// sizePending is cleared only after a successful parse. A failed parse therefore
			// throws NotSupportedException and is tried again on the next access.
			if (sizePending)
			{
				if (!WmfParser.ckph(stream, out size))
				{
					throw new NotSupportedException(StringTable.GetLabel(-535787409));
				}
				sizePending = false;
			}
			return size;
		}
	}

	public override ClipPath Crop => crop;

	public override bool IsDrawable => true;

	public StreamImage(object dataKey, Stream stream, ClipPath crop, RenderOptions2 options)
	{
		this.dataKey = dataKey;
		this.stream = stream;
		this.crop = crop;
		this.options = options;
	}

	public override void Draw(DrawingContext2 g)
	{
		MetafileRenderer.DrawStream(g, stream, options);
	}

	public override DrawableElement WithCrop(ClipPath crop)
	{
		// Copies share one Stream, but each starts with its size unparsed, so each one parses on
		// its own first Size request.
		return new StreamImage(dataKey, stream, crop, options);
	}

	public override string ToString(string format, IFormatProvider provider)
	{
		return string.Format(provider, StringTable.GetLabel(-535621224), stream.ToString());
	}
}
