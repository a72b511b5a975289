/// <summary>
/// Decodes a halftone region. It reads the grid placement and step vectors and takes the tiles from
/// the referred segment. It then decodes each cell's gray value from a stack of bit-plane bitmaps
/// and pastes the tile that value selects into a region bitmap. Depending on renderToPage, the
/// finished region is either combined into the current page bitmap or stored as an external table.
/// Initialize does all of this in one pass, consuming fields in stream order.
/// </summary>
internal sealed class PreviewRenderer : SeedingBase
{
    private bool renderToPage;
    private FlagRegister flags = new FlagRegister();
    public PreviewRenderer(SegmentReader2 reader, bool renderToPage)
        : base(reader)
    {
        this.renderToPage = renderToPage;
    }

    public override void Initialize()
    {
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865161059));
        }
        base.Initialize();
        // Flags must be loaded before any flags.GetValue lookup below. The reads that follow
        // consume fields in stream order, so moving any read shifts every later field.
        this.ReadFlags();
        // Each of the next four reads fills four shorts that ArrayDecoder.ToInt32 packs into one
        // int: grid width, grid height, then grid origin X and Y.
        short[] buffer = new short[4];
        InputReader.Read(buffer);
        int gridWidth = ArrayDecoder.ToInt32(buffer);
        buffer = new short[4];
        InputReader.Read(buffer);
        int gridHeight = ArrayDecoder.ToInt32(buffer);
        buffer = new short[4];
        InputReader.Read(buffer);
        int gridX = ArrayDecoder.ToInt32(buffer);
        buffer = new short[4];
        InputReader.Read(buffer);
        int gridY = ArrayDecoder.ToInt32(buffer);
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865160987) + gridX.ToString() + ResourceStrings.GetString(-1865220891) + gridY.ToString() + ResourceStrings.GetString(-1865220374) + gridWidth.ToString() + ResourceStrings.GetString(-1865220891) + gridHeight.ToString());
        }
        // The cell count sizes grayValues below, so the product is checked in 64-bit arithmetic to
        // reject sizes whose int multiplication would overflow.
        if (gridWidth < 0 || gridHeight < 0 || (long)gridWidth * gridHeight > int.MaxValue)
        {
            throw new System.IO.InvalidDataException("Halftone grid size out of range.");
        }
        buffer = new short[2];
        InputReader.Read(buffer);
        int stepX = ArrayDecoder.ToInt16(buffer);
        buffer = new short[2];
        InputReader.Read(buffer);
        int stepY = ArrayDecoder.ToInt16(buffer);
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865160998) + stepX.ToString() + ResourceStrings.GetString(-1865220891) + stepY.ToString());
        }
        int[] referredSegments = ScaleConfig.GetReferredSegments();
        if (referredSegments.Length != 1)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865161417));
        }
        BuilderBase segment = InputReader.FindSegmentByNumber(referredSegments[0]);
        if (segment.GetHeader().GetSegmentType() != 16 && SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865161470));
        }
        TileSetBuilder tileSet = (TileSetBuilder)segment;
        // Bits needed to index every tile, the ceiling of log2 of the tile count. With 5 tiles,
        // index goes 1, 2, 4, 8, giving 3 bits. With a single tile there are 0 bits and every gray
        // value stays 0.
        int bitsPerValue = 0;
        int index = 1;
        while (index < tileSet.GetTileCount())
        {
            bitsPerValue++;
            index <<= 1;
        }
        ExternalTable firstTile = tileSet.GetTiles()[0];
        long tileWidth = firstTile.GetWidth();
        long tileHeight = firstTile.GetHeight();
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865161407) + tileWidth.ToString() + ResourceStrings.GetString(-1865220891) + tileHeight.ToString());
        }
        bool useMmr = flags.GetValue(ResourceStrings.GetString(-1865161120)) != 0;
        int templateId = flags.GetValue(ResourceStrings.GetString(-1865161132));
        // The shared DiagnosticSink is initialized with the template and reset only when MMR
        // coding is off; every plane decode below reuses that state.
        if (!useMmr)
        {
            DiagnosticSink.Initialize(templateId, null);
            DiagnosticSink.Reset();
        }
        int defaultPixel = flags.GetValue(ResourceStrings.GetString(-1865161041));
        ExternalTable region = new ExternalTable(seedA, seedB, DiagnosticSink, PixelFormat, TileOptions);
        region.Fill(defaultPixel);
        bool skipEnabled = flags.GetValue(ResourceStrings.GetString(-1865161149)) != 0;
        ExternalTable skipMap = null;
        if (skipEnabled)
        {
            skipMap = new ExternalTable(gridWidth, gridHeight, DiagnosticSink, PixelFormat, TileOptions);
            skipMap.Fill(0);
            for (int row = 0; row < gridHeight; row++)
            {
                for (int column = 0; column < gridWidth; column++)
                {
                    // Cell origins are in 1/256 pixel units, hence the >> 8. With gridX = gridY =
                    // 0, stepX = 256 and stepY = 0, column 2 of row 1 lands at pixel (2, 1).
                    int cellX = gridX + row * stepY + column * stepX;
                    int cellY = gridY + row * stepX - column * stepY;
                    // Marks a cell whose tile would lie wholly left of, right of, above or below
                    // the region. The map is handed to each plane decode, and marked cells are
                    // excluded from the paste loop.
                    if ((cellX >> 8) + tileWidth <= 0L || cellX >> 8 >= seedA || (cellY >> 8) + tileHeight <= 0L || cellY >> 8 >= seedB)
                    {
                        skipMap.SetPixel(column, row, 1L);
                    }
                }
            }
        }
        int[] grayValues = new int[gridWidth * gridHeight];
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];
        // Fixed adaptive-template offsets. Only the first X depends on the template: 3 when
        // templateId is at most 1, otherwise 2.
        adaptiveX[0] = (short)((templateId <= 1) ? 3 : 2);
        adaptiveY[0] = -1;
        adaptiveX[1] = -3;
        adaptiveY[1] = -1;
        adaptiveX[2] = 2;
        adaptiveY[2] = -2;
        adaptiveX[3] = -2;
        adaptiveY[3] = -2;
        // Planes arrive most significant first. Each decoded bit is XORed with the lowest bit
        // accumulated so far before being shifted in, turning a Gray-coded value into plain
        // binary. For example, plane bits 1 then 1 give 1, then (1 << 1) | (1 XOR 1) = 2.
        for (int plane = bitsPerValue - 1; plane >= 0; plane--)
        {
            ExternalTable planeBitmap = new ExternalTable(gridWidth, gridHeight, DiagnosticSink, PixelFormat, TileOptions);
            planeBitmap.Decode(useMmr, templateId, false, skipEnabled, skipMap, adaptiveX, adaptiveY, -1L);
            index = 0;
            for (int k = 0; k < gridHeight; k++)
            {
                for (int l = 0; l < gridWidth; l++)
                {
                    int bit = planeBitmap.GetPixel(l, k) ^ (grayValues[index] & 1);
                    grayValues[index] = (grayValues[index] << 1) | bit;
                    index++;
                }
            }
        }
        int combinationOperator = flags.GetValue(ResourceStrings.GetString(-1865161025));
        index = 0;
        for (int m = 0; m < gridHeight; m++)
        {
            int x = gridX + m * stepY;
            int y = gridY + m * stepX;
            for (int n = 0; n < gridWidth; n++)
            {
                if (!skipEnabled || skipMap.GetPixel(n, m) != 1)
                {
                    int grayValue = grayValues[index];
                    // A gray value can reach 2^bitsPerValue - 1, which is past the last tile
                    // whenever the tile count is not a power of two. It is therefore checked
                    // before indexing.
                    if (grayValue < 0 || grayValue >= tileSet.GetTileCount())
                    {
                        throw new System.IO.InvalidDataException("Halftone gray value out of range.");
                    }
                    ExternalTable tile = tileSet.GetTiles()[grayValue];
                    region.Combine(tile, x >> 8, y >> 8, combinationOperator);
                }
                x += stepX;
                y -= stepY;
                index++;
            }
        }
        // The page path combines at seedC, seedD with the operator from generator. The tile paste
        // above used the operator read from this segment's flags instead.
        if (renderToPage)
        {
            ExternalTable page = InputReader.FindPageInformation(ScaleConfig.GetPageNumber()).GetBitmap();
            int pageOperator = generator.GetValue(FlagKeys.CombinationOperator);
            page.Combine(region, seedC, seedD, pageOperator);
        }
        else
        {
            region.SetRegionInfo(GetHeader().GetRegionInfo());
            InputReader.AddExternalTable(region);
        }
    }
    private void ReadFlags()
    {
        short value = InputReader.Read();
        flags.SetPosition(value);
        if (SegmentReader2.DebugLog)
        {
            System.Console.WriteLine(ResourceStrings.GetString(-1865161210) + value.ToString());
        }
    }
    public FlagRegister GetOptions()
    {
        return flags;
    }
}
