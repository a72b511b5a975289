/// <summary>
/// Reads flags, tile width and height and a maximum value from the byte stream, decodes one bitmap
/// holding all tiles side by side, and cuts it into tileCount equal slices. Build must run before
/// GetTiles and GetLevelCount return results; until then tiles is null and the count is 0.
/// </summary>
internal sealed class TileSetBuilder : GeneratorBase
{
    private int tileWidth;
    private int tileHeight;
    private int grayMax;
    private BlockDecoder[] tiles;
    private int tileCount;
    private ModeBits header = new ModeBits();

    public TileSetBuilder(Jbig2SegmentReader reader) : base(reader) { }

    public override void Build()
    {
        this.ReadHeader();

        this.tileWidth = ByteStream.ReadShort();
        this.tileHeight = ByteStream.ReadShort();
        if (Jbig2SegmentReader.DebugEnabled)
            System.Console.WriteLine(ResourceStrings.ResolveString(1898385454) + this.tileWidth.ToString() + ResourceStrings.ResolveString(1898385487) + this.tileHeight.ToString());

        var buffer = new short[4];
        ByteStream.ReadShorts(buffer);

        this.grayMax = IndexMath.ToInt32(buffer);
        if (Jbig2SegmentReader.DebugEnabled)
            System.Console.WriteLine(ResourceStrings.ResolveString(1898385473) + this.grayMax.ToString());

        // Rejects zero or negative tile sizes and a negative maximum before any size arithmetic.
        if (this.tileWidth <= 0 || this.tileHeight <= 0 || this.grayMax < 0)
            throw new System.IO.InvalidDataException();

        // Sizes are checked in long so the product cannot wrap: a maximum of 255 with 8-by-8 tiles
        // gives width 256*8 = 2048 and area 16384, well inside int.
        long collectiveWidth = ((long)this.grayMax + 1) * this.tileWidth;
        if (collectiveWidth > int.MaxValue || collectiveWidth * this.tileHeight > int.MaxValue)
            throw new System.IO.InvalidDataException();

        bool useMmr = (this.header.IndexOf(ResourceStrings.ResolveString(1898385423)) == 1);
        int template = this.header.IndexOf(ResourceStrings.ResolveString(1898385468));
        // Only the non-MMR path resets and starts CodecRunner, with the template read from the
        // header.
        if (!useMmr)
        {
            CodecRunner.ResetStats(template, null);
            CodecRunner.Start();
        }

        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // The first adaptive pixel sits one tile width to the left on the same row.
        adaptiveX[0] = (short)(-this.tileWidth);
        adaptiveY[0] = 0;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;

        // The decoder's width is tileCount times tileWidth, the same collective width checked
        // above.
        this.tileCount = this.grayMax + 1;
        var decoder = new BlockDecoder(this.tileCount * this.tileWidth, this.tileHeight, CodecRunner, Scan, Accumulator);
        decoder.Clear(0);
        decoder.Read(useMmr, template, false, false, null, adaptiveX, adaptiveY, ClockSource.GetDataLength() - 7);

        var tiles = new BlockDecoder[this.tileCount];
        int x = 0;
        // Slices are taken left to right, tile i starting at x = i * tileWidth.
        for (int i = 0; i < this.tileCount; i++)
        {
            tiles[i] = decoder.GetSlice(x, 0, this.tileWidth, this.tileHeight);
            x += this.tileWidth;
        }

        this.tiles = tiles;
    }

    public BlockDecoder[] GetTiles() => this.tiles;

    /// <summary>
    /// Must run before the sizes are read, since the flags come first in the stream.
    /// </summary>
    private void ReadHeader()
    {
        short flags = ByteStream.ReadShort();
        this.header.SetPosition(flags);

        if (Jbig2SegmentReader.DebugEnabled)
            System.Console.WriteLine(ResourceStrings.ResolveString(1898385523) + flags.ToString());
    }

    public ModeBits GetHeader() => this.header;
    public int GetLevelCount() => this.tileCount;
}
