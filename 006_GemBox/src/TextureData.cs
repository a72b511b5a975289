/*
 * Holds the decoding parameters and buffers for one piece of image data. These are the bit depth,
 * size, channel count, marker flags, two raw data arrays and one TileGrid layer per channel. The
 * constructor fixes the parameters from its arguments and the reader's current tag. Callers then
 * attach data and layers through setters, call Realign to size the layers by block count, and call
 * Dispose to release them. Realign and ApplyToLayers index layers by channel, so SetLayers must
 * first supply at least GetChannelCount() non-null entries.
 */
using System;
using System.Diagnostics;

internal sealed class TextureData : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasHeaderFlag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasFooterFlag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasExtraFlag;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte bitDepth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float maxValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int height;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int width;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte channelCount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] primaryData;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] secondaryData;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TileGrid[] layers;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int alignedWidth;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int alignedHeight;

    public TextureData(ChunkReader reader, byte depth, int widthValue, int heightValue, byte channels)
    {
        // Tag 193 sets the header flag and tag 194 the footer flag; any other tag leaves both
        // false.
        SetHasHeaderFlag(reader.GetTag() == 193);
        SetHasFooterFlag(reader.GetTag() == 194);
        SetBitDepth(depth);
        // The largest sample value for the depth: depth 8 gives 2^8 - 1 = 255, and depth 12 gives
        // 4095.
        SetMaxValue(MathF.Pow(2f, (float) depth) - 1f);
        SetWidth(widthValue);
        SetHeight(heightValue);
        SetChannelCount(channels);
    }

    public bool GetHasHeaderFlag()
    {
        return hasHeaderFlag;
    }

    private void SetHasHeaderFlag(bool value)
    {
        hasHeaderFlag = value;
    }

    public bool GetHasFooterFlag()
    {
        return hasFooterFlag;
    }

    private void SetHasFooterFlag(bool value)
    {
        hasFooterFlag = value;
    }

    public bool GetHasExtraFlag()
    {
        return hasExtraFlag;
    }

    /// <summary>
    /// The only flag the constructor does not set; it stays false until a caller sets it.
    /// </summary>
    public void SetHasExtraFlag(bool value)
    {
        hasExtraFlag = value;
    }

    public byte GetBitDepth()
    {
        return bitDepth;
    }

    private void SetBitDepth(byte value)
    {
        bitDepth = value;
    }

    public float GetMaxValue()
    {
        return maxValue;
    }

    private void SetMaxValue(float value)
    {
        maxValue = value;
    }

    public int GetHeight()
    {
        return height;
    }

    private void SetHeight(int value)
    {
        height = value;
    }

    public int GetWidth()
    {
        return width;
    }

    private void SetWidth(int value)
    {
        width = value;
    }

    public Size2 GetSize()
    {
        return new Size2(GetWidth(), GetHeight());
    }

    public byte GetChannelCount()
    {
        return channelCount;
    }

    private void SetChannelCount(byte value)
    {
        channelCount = value;
    }

    public byte[] GetPrimaryData()
    {
        return primaryData;
    }

    public void SetPrimaryData(byte[] value)
    {
        primaryData = value;
    }

    public byte[] GetSecondaryData()
    {
        return secondaryData;
    }

    public void SetSecondaryData(byte[] value)
    {
        secondaryData = value;
    }

    public TileGrid[] GetLayers()
    {
        return layers;
    }

    public void SetLayers(TileGrid[] value)
    {
        layers = value;
    }

    public int GetAlignedWidth()
    {
        return alignedWidth;
    }

    public void SetAlignedWidth(int value)
    {
        alignedWidth = value;
    }

    public int GetAlignedHeight()
    {
        return alignedHeight;
    }

    public void SetAlignedHeight(int value)
    {
        alignedHeight = value;
    }

    public Size2 GetAlignedSize()
    {
        return new Size2(GetAlignedWidth(), GetAlignedHeight());
    }

    public int GetBitsPerPixel()
    {
        // Example: 3 channels at depth 8 give 24 bits per pixel.
        return GetChannelCount() * GetBitDepth();
    }

    public void Dispose()
    {
        // Disposes each non-null layer and then drops the array, so a second Dispose does nothing.
        // The primary and secondary data arrays are left alone.
        if (GetLayers() != null)
        {
            for (int i = 0; i < GetLayers().Length; i++)
            {
                GetLayers()[i]?.Dispose();
            }
            SetLayers(null);
        }
    }

    public void Realign(int horizontalBlocks, int verticalBlocks)
    {
        // The aligned sizes come from BitMath.ova applied to the pixel size and the block count
        // times 8; for example, 4 horizontal blocks pass 32 along with the width.
        SetAlignedWidth((int) BitMath.ova((uint) GetWidth(), (uint) (horizontalBlocks * 8)));
        SetAlignedHeight((int) BitMath.ova((uint) GetHeight(), (uint) (verticalBlocks * 8)));
        // Only the first GetChannelCount() layers are initialized; any beyond that are not
        // touched.
        for (int i = 0; i < GetChannelCount(); i++)
        {
            GetLayers()[i].Initialize(horizontalBlocks, verticalBlocks);
        }
    }

    public void ApplyToLayers(bool value)
    {
        for (int i = 0; i < GetChannelCount(); i++)
        {
            // Passes the same value to bctd on each channel's layer.
            GetLayers()[i].bctd(value);
        }
    }
}
