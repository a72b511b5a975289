/*
 * Wraps an image stream as a drawable source. The size is parsed from the stream on first access
 * and then cached. Drawing hands the same stream and content source to PdfRenderer.DrawStream.
 * WithCrop yields a new instance that shares the key, stream and source but holds the new crop.
 */
using SkiaSharp;
using System;
using System.Diagnostics;
using System.IO;
internal sealed class EmbeddedImage : DrawableSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly object dataKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Stream stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly Padding crop;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ContentSource contentSource;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PageSize size;
    /// <summary>
    /// Stays true until Size first parses successfully. A failed parse leaves it true, so the next
    /// access parses again and throws again.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private bool sizePending = true;
    public EmbeddedImage(object key, Stream imageStream, Padding imageCrop, ContentSource source)
    {
        dataKey = key;
        stream = imageStream;
        crop = imageCrop;
        contentSource = source;
    }
    public override object DataKey => dataKey;
    public override PageSize Size
    {
        get
        {
            if (sizePending)
            {
                if (!EmfDocument.avuh(stream, out size))
                    throw new NotSupportedException("Image format not supported or data invalid.");
                sizePending = false;
            }
            return size;
        }
    }
    public override Padding Crop => crop;
    public override bool IsDrawable => true;
    public override void Draw(RenderTarget target) => PdfRenderer.DrawStream(target, stream, contentSource);
    /// <summary>
    /// The stream reference is shared rather than reopened, so every crop of one image keeps the
    /// same data key and data.
    /// </summary>
    public override DrawableSource WithCrop(Padding newCrop) => new EmbeddedImage(dataKey, stream, newCrop, contentSource);
    public override string ToString(string format, IFormatProvider provider) => string.Format(provider, "Image file [{0}]", stream.ToString());
}
