/// <summary>
/// Holds decoding state for one frame described by a JpegMarker: two flags taken from the marker
/// code, the bit depth and its largest sample value, the size, the channel count, pixel and mask
/// buffers, and one ChannelTile per channel. Buffers, tiles and offsets are filled in from outside
/// after construction. Resize and SetVisibleAll index the tile array by channel count, so SetTiles
/// must supply at least ChannelCount tiles before they run. Dispose releases the tiles and clears
/// the array.
/// </summary>
internal sealed class ChannelGrid : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool indexed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool compressed;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool dirty;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte bitDepth;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private float maxValue;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int height;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte channelCount;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[] pixels;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[] mask;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ChannelTile[] tiles;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int offsetX;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int offsetY;

    public ChannelGrid(JpegMarker marker, byte bitDepth, int width, int height, byte channelCount)
    {
        // Code 193 sets the indexed flag and 194 the compressed flag; any other code leaves both
        // false.
        SetIndexed(marker.GetCode() == 193);
        SetCompressed(marker.GetCode() == 194);
        SetBitDepth(bitDepth);
        // Largest sample for the bit depth: 8 bits give 2^8 - 1 = 255, and 12 bits give 4095.
        SetMaxValue(System.MathF.Pow(2f, (float)bitDepth) - 1f);
        SetWidth(width);
        SetHeight(height);
        SetChannelCount(channelCount);
    }

    public bool IsIndexed()
    {
        return indexed;
    }

    private void SetIndexed(bool value)
    {
        indexed = value;
    }

    public bool IsCompressed()
    {
        return compressed;
    }

    private void SetCompressed(bool value)
    {
        compressed = value;
    }

    public bool IsDirty()
    {
        return dirty;
    }

    /// <summary>
    /// The only public setter among the flags; nothing in this class reads dirty except its getter.
    /// </summary>
    public void SetDirty(bool value)
    {
        dirty = value;
    }

    public byte BitDepth()
    {
        return bitDepth;
    }

    private void SetBitDepth(byte value)
    {
        bitDepth = value;
    }

    public float MaxValue()
    {
        return maxValue;
    }

    private void SetMaxValue(float value)
    {
        maxValue = value;
    }

    public int Height()
    {
        return height;
    }

    private void SetHeight(int value)
    {
        height = value;
    }

    public int Width()
    {
        return width;
    }

    private void SetWidth(int value)
    {
        width = value;
    }

    public Header GetSize()
    {
        // Width comes first, then height, the same order GetOffset uses for the offsets.
        return new Header(Width(), Height());
    }

    public byte ChannelCount()
    {
        return channelCount;
    }

    private void SetChannelCount(byte value)
    {
        channelCount = value;
    }

    public byte[] GetPixels()
    {
        return pixels;
    }

    public void SetPixels(byte[] value)
    {
        pixels = value;
    }

    public byte[] GetMask()
    {
        return mask;
    }

    public void SetMask(byte[] value)
    {
        mask = value;
    }

    public ChannelTile[] GetTiles()
    {
        return tiles;
    }

    public void SetTiles(ChannelTile[] value)
    {
        tiles = value;
    }

    public int OffsetX()
    {
        return offsetX;
    }

    public void SetOffsetX(int value)
    {
        offsetX = value;
    }

    public int OffsetY()
    {
        return offsetY;
    }

    public void SetOffsetY(int value)
    {
        offsetY = value;
    }

    public Header GetOffset()
    {
        return new Header(OffsetX(), OffsetY());
    }

    public int GetSampleCount()
    {
        // Channels times bits per sample: 3 channels at 8 bits give 24.
        return ChannelCount() * BitDepth();
    }

    public void Dispose()
    {
        // Null tiles mean nothing is left to release, so a second Dispose returns here.
        if (GetTiles() == null)
        {
            return;
        }

        for (int i = 0; i < GetTiles().Length; i++)
        {
            // Null slots in the tile array are skipped.
            GetTiles()[i]?.Dispose();
        }

        SetTiles(null);
    }

    public void Resize(int horizontalFactor, int verticalFactor)
    {
        // Block counts per axis, rounded up: width 100 with horizontal factor 2 gives ceil(100 /
        // 16) = 7.
        SetOffsetX((int)MathHelper.CeilingDivide((uint)Width(), (uint)(horizontalFactor * 8)));
        SetOffsetY((int)MathHelper.CeilingDivide((uint)Height(), (uint)(verticalFactor * 8)));
        for (int i = 0; i < ChannelCount(); i++)
        {
            // Every tile gets the same factors; array slots past ChannelCount are not touched.
            GetTiles()[i].Resize(horizontalFactor, verticalFactor);
        }
    }

    public void SetVisibleAll(bool visible)
    {
        for (int i = 0; i < ChannelCount(); i++)
        {
            GetTiles()[i].SetVisible(visible);
        }
    }
}
