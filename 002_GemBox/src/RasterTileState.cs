/*
 * Holds geometry and a frame buffer for one tile of a raster image. The constructor stores the
 * fixed sizes and offsets and starts the tile size at width by height. Initialize then derives the
 * scaled size, source position and target size from the linked PixelBuffer2 and two factors, and
 * rejects a target with a zero side. Callers set the read position and margins, and Dispose
 * releases the frame.
 */
#nullable enable

#region Using Directives

using System;
using System.Diagnostics;

#endregion

internal sealed class RasterTileState : IDisposable, IRasterSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MemoryPoolBase pool;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte bitDepth;
    /// <summary>
    /// Cursor that callers read and move; no member here changes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int readPosition;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int width;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int height;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ImageBuffer<Pixel>? frame;
    /// <summary>
    /// Target size, source size and both scaled dimensions keep their defaults until Initialize
    /// sets them, so read them only after it has run.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorSpace3 targetSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offsetX;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int offsetY;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorSpace3 sourceSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColorSpace3 tileSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int scaledWidth;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int scaledHeight;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int leftMargin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int topMargin;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PixelBuffer2 image;

    /// <summary>
    /// offsetX arrives as a byte, so only 0 to 255 can be given even though the field is an int.
    /// </summary>
    public RasterTileState(MemoryPoolBase pool, PixelBuffer2 image, byte bitDepth, int width, int height, byte offsetX, int offsetY)
    {
        this.pool = pool;
        this.image = image;
        this.bitDepth = bitDepth;
        this.width = width;
        this.height = height;
        // The tile size starts as width by height. SetTileSize can replace it before Initialize,
        // which uses it for the target size.
        SetTileSize(new ColorSpace3(GetWidth(), GetHeight()));
        this.offsetX = offsetX;
        this.offsetY = offsetY;
    }

    public byte GetBitDepth()
    {
        return bitDepth;
    }

    public int GetReadPosition()
    {
        return readPosition;
    }

    public void SetReadPosition(int value)
    {
        readPosition = value;
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    public ImageBuffer<Pixel>? GetFrame()
    {
        return frame;
    }

    private void SetFrame(ImageBuffer<Pixel>? value)
    {
        frame = value;
    }

    public ColorSpace3 GetTargetSize()
    {
        return targetSize;
    }

    private void SetTargetSize(ColorSpace3 value)
    {
        targetSize = value;
    }

    public int GetOffsetX()
    {
        return offsetX;
    }

    public int GetOffsetY()
    {
        return offsetY;
    }

    public ColorSpace3 GetSourceSize()
    {
        return sourceSize;
    }

    private void SetSourceSize(ColorSpace3 value)
    {
        sourceSize = value;
    }

    public ColorSpace3 GetTileSize()
    {
        return tileSize;
    }

    public void SetTileSize(ColorSpace3 value)
    {
        tileSize = value;
    }

    public int GetScaledWidth()
    {
        return scaledWidth;
    }

    private void SetScaledWidth(int value)
    {
        scaledWidth = value;
    }

    public int GetScaledHeight()
    {
        return scaledHeight;
    }

    private void SetScaledHeight(int value)
    {
        scaledHeight = value;
    }

    public int GetLeftMargin()
    {
        return leftMargin;
    }

    public void SetLeftMargin(int value)
    {
        leftMargin = value;
    }

    public int GetTopMargin()
    {
        return topMargin;
    }

    public void SetTopMargin(int value)
    {
        topMargin = value;
    }

    public PixelBuffer2 GetImage()
    {
        return image;
    }

    public void Dispose()
    {
        // After the first call the frame is null, so a second Dispose does nothing.
        GetFrame()?.Dispose();
        SetFrame(null);
    }

    public void Initialize(int horizontalFactor, int verticalFactor)
    {
        // Takes the image width in blocks of 8, rounded up, multiplies by this width, divides by
        // the factor and rounds up again. Image width 100 gives 13 blocks; with width 1 and factor
        // 2 that is 6.5, so 7.
        SetScaledWidth((int)MathF.Ceiling(MathF.Ceiling(GetImage().GetWidth() / 8f) * GetWidth() / horizontalFactor));
        SetScaledHeight((int)MathF.Ceiling(MathF.Ceiling(GetImage().GetHeight() / 8f) * GetHeight() / verticalFactor));

        // The source position is the image's offset scaled by this state's width and height;
        // offset 3 with width 2 gives 6.
        int sourceX = GetImage().GetOffsetX() * GetWidth();
        int sourceY = GetImage().GetOffsetY() * GetHeight();
        SetSourceSize(new ColorSpace3(sourceX, sourceY));

        SetTargetSize(SizeExtensions.Divide(new ColorSpace3(horizontalFactor, verticalFactor), GetTileSize()));

        // A zero side throws through ThrowHelper.ThrowInvalidImage, after the other fields have
        // already been updated.
        if (GetTargetSize().GetWidth() == 0 || GetTargetSize().GetHeight() == 0)
        {
            ThrowHelper.ThrowInvalidImage();
        }
    }
}
