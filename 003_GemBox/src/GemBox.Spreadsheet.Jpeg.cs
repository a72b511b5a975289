/*
 * Wraps an image stream as a drawable element with an identity key, a crop and render options. Its
 * pixel size is measured from the stream the first time Size is read and cached after that.
 * Drawing passes the stream and options to the image renderer, and WithCrop returns a new element
 * that shares the same stream, key and options rather than changing this one.
 */
using System;
using System.IO;
using System.Diagnostics;

internal sealed class DrawableImage : DrawableElement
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

    public DrawableImage(object dataKey, Stream stream, ClipPath crop, RenderOptions2 options)
    {
        this.dataKey = dataKey;
        this.stream = stream;
        this.crop = crop;
        this.options = options;
    }

    public override object DataKey => dataKey;

    public override ImageSize Size
    {
        get
        {
            if (sizePending)
            {
                // When measuring fails, the exception is thrown before the flag is cleared, so a
                // later read probes the stream again.
                if (!CanvasContext.bkjb(stream, out size))
                    throw new NotSupportedException(StringTable.GetLabel(-535622057));
                sizePending = false;
            }

            return size;
        }
    }

    public override ClipPath Crop => crop;
    public override bool IsDrawable => true;

    public override void Draw(DrawingContext2 target)
    {
        ImageRenderer.ahig(target, stream, options);
    }

    public override DrawableElement WithCrop(ClipPath crop)
    {
        return new DrawableImage(dataKey, stream, crop, options);
    }

    public override string ToString(string format, IFormatProvider formatProvider)
    {
        return string.Format(formatProvider, StringTable.GetLabel(-535621224), stream.ToString());
    }
}
