/*
 * An image drawn from a stream. Its size is read lazily from that stream, and it also holds a crop
 * and a layout budget that is passed to the renderer when drawing. WithCrop produces a copy that
 * shares the same stream, key and budget.
 */
using System;
using System.IO;

internal sealed class StreamImage : ImageBase
{
    private readonly object _dataKey;
    private readonly Stream _stream;
    private readonly EdgeThickness _crop;
    private readonly LayoutBudget _budget;
    private DoubleSize _size;
    /// <summary>
    /// Stays true until the size has been read successfully; a failed read leaves it true, so the
    /// next access tries again.
    /// </summary>
    private bool _sizePending = true;

    public StreamImage(object dataKey, Stream stream, EdgeThickness crop, LayoutBudget budget)
    {
        _dataKey = dataKey;
        _stream = stream;
        _crop = crop;
        _budget = budget;
    }

    public override object DataKey => _dataKey;

    /// <summary>
    /// On first access the size is read from the stream through CommandSink.TryGetSize, and
    /// NotSupportedException is thrown if it cannot be read.
    /// </summary>
    public override DoubleSize Size
    {
        get
        {
            if (_sizePending)
            {
                if (!CommandSink.TryGetSize(_stream, out _size))
                {
                    throw new NotSupportedException(ResourceStrings.ResolveString(1898436838));
                }

                _sizePending = false;
            }

            return _size;
        }
    }

    public override EdgeThickness Crop => _crop;

    public override bool IsDrawable => true;

    public override void Draw(DrawingContext3 context)
    {
        DocumentRenderer.RenderStream(context, _stream, _budget);
    }

    /// <summary>
    /// The copy starts with its size pending, so it reads the size again from the shared stream.
    /// </summary>
    public override ImageBase WithCrop(EdgeThickness crop)
    {
        return new StreamImage(_dataKey, _stream, crop, _budget);
    }

    public override string ToString(string format, IFormatProvider formatProvider)
    {
        return string.Format(formatProvider, ResourceStrings.ResolveString(1898436919), _stream.ToString());
    }
}
