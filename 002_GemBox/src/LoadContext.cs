/*
 * Reads an 18-byte image header from a pooled stream and turns it into a frame collection. It also
 * holds per-pixel and per-row readers that convert gray, BGR, BGRA and palette-indexed data into a
 * generic pixel buffer. ReadHeader stores the input stream, parses the header, builds the Huffman
 * table set and format options, and records whether alpha bits are present. The readers below draw
 * from that stored stream and those fields. Orientation helpers place a stored row or column using
 * the origin corner packed in the header, and DecodeRle expands run-length packets into a flat
 * byte span.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

internal sealed class LoadContext(ImageCache cache, IStreamImporter importer) : IAsyncResolver
{
    /// <summary>
    /// Exposed through Configuration and passed to every bulk row conversion below.
    /// </summary>
    private readonly ImageCache configuration = cache;
    /// <summary>
    /// Four-byte scratch space reused by the single-pixel BGR and BGRA readers; each call
    /// overwrites the previous pixel's bytes, so they are converted before the next read.
    /// </summary>
    private readonly byte[] scratchBuffer = new byte[4];
    private readonly MemoryPoolBase memoryPool = cache.GetOptions();
    private readonly IStreamImporter streamImporter = importer;
    /// <summary>
    /// Created anew by each ReadHeader call and handed both to the format options and to the frame
    /// collection that Decode returns.
    /// </summary>
    private HuffmanTableSet huffmanTables;
    private ImageFormatOptions formatOptions;
    /// <summary>
    /// Header, alpha flag and stream are all assigned in ReadHeader; the pixel readers rely on it
    /// having run, since until then the stream field is null.
    /// </summary>
    private PackedHeader header;
    private bool hasAlpha;
    private PooledReadStream stream;

    public ImageCache Configuration => configuration;

    /// <summary>
    /// True for the two bottom-origin corners, where stored rows run from the bottom of the image
    /// upward.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static bool IsBottomOrigin(Corner direction)
    {
        return direction is Corner.BottomLeft or Corner.BottomRight;
    }

    /// <summary>
    /// Maps a stored row index to its image row: with a bottom origin and height 10, stored row 0
    /// goes to row 9 and row 9 to row 0; otherwise the index is unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int InvertY(int y, int height, Corner direction)
    {
        return IsBottomOrigin(direction)
            ? height - y - 1
            : y;
    }

    /// <summary>
    /// Mirrors columns the same way when the origin is on the right: with width 4, column 0 maps to
    /// 3.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int InvertX(int x, int width, Corner direction)
    {
        return IsRightOrigin(direction)
            ? width - x - 1
            : x;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static bool IsRightOrigin(Corner direction)
    {
        return direction is Corner.BottomRight or Corner.TopRight;
    }

    // Gets the size of the image.
    public ColorSpace3 GetDescriptor()
    {
        // Width comes from the header's right value and height from its bottom value, both cast to
        // int, so the result only means something after ReadHeader.
        return new ColorSpace3((int)header.GetRight(), (int)header.GetBottom());
    }

    // Reads the palette-indexed pixels of the image.
    private void ReadPaletted<TPixel>(int width, int height, ImageBuffer<TPixel> image, Span<byte> palette, int bytesPerPixel, Corner direction)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        TPixel pixel = default;
        // For a right-origin image the column loop runs from width - 1 down to 0, so the first
        // index read from the stream lands in the rightmost column; the row itself is placed by
        // InvertY.
        bool flipOrder = IsRightOrigin(direction);
        for (int j = 0; j < height; j++)
        {
            int y = InvertY(j, height, direction);
            Span<TPixel> pixelRow = image.lnk(y);

            // bytesPerPixel selects the palette entry layout: 2 for 16-bit packed colors, 3 for
            // 24-bit and 4 for 32-bit entries; any other value leaves the row unwritten.
            switch (bytesPerPixel)
            {
                case 2:
                    if (flipOrder)
                    {
                        for (int i = width - 1; i >= 0; i--)
                        {
                            ReadPaletted16Pixel(palette, bytesPerPixel, i, pixel, pixelRow);
                        }

                    }
                    else
                    {
                        for (int i = 0; i < width; i++)
                        {
                            ReadPaletted16Pixel(palette, bytesPerPixel, i, pixel, pixelRow);
                        }
                    }

                    break;
                case 3:
                    if (flipOrder)
                    {
                        for (int i = width - 1; i >= 0; i--)
                        {
                            ReadPaletted24Pixel(palette, bytesPerPixel, i, pixel, pixelRow);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < width; i++)
                        {
                            ReadPaletted24Pixel(palette, bytesPerPixel, i, pixel, pixelRow);
                        }
                    }

                    break;
                case 4:
                    if (flipOrder)
                    {
                        for (int i = width - 1; i >= 0; i--)
                        {
                            ReadPaletted32Pixel(palette, bytesPerPixel, i, pixel, pixelRow);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < width; i++)
                        {
                            ReadPaletted32Pixel(palette, bytesPerPixel, i, pixel, pixelRow);
                        }
                    }

                    break;
            }
        }
    }

    // Reads the image header and creates the frames for the image data.
    public ImportResult Decode(PooledReadStream input, CancellationToken cancellationToken)
    {
        // ReadHeader must come first because it fills header and huffmanTables; the frame
        // collection takes the header flags as its raw data source, the right and bottom values as
        // its size, and the tables just built.
        ReadHeader(input);
        return new FrameCollection(new RawDataSource((int)header.GetFlags()), header.GetRight(), header.GetBottom(), huffmanTables);
    }

    // Reads a row of gray pixels into the row <paramref name="y"/> of the image.
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadGrayRow<TPixel>(int width, ImageBuffer<TPixel> image, Span<byte> row, int y) where TPixel : unmanaged, IPixel<TPixel>
    {
        // The number of bytes requested is the length of row, so row must span one full scanline;
        // the conversion then turns width pixels of it into pixelRow.
        stream.Read(row);
        Span<TPixel> pixelRow = image.lnk(y);

        // Converting the full scanline to the correct color type.
        IValueInfo<TPixel>.bqmy.vmy(Configuration, row, pixelRow, width);
    }

    /// <summary>
    /// Reads a single byte as the gray level and reinterprets it in place as a PixelColor for the
    /// conversion.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadGrayPixel<TPixel>(TPixel pixel, int x, Span<TPixel> pixelRow) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Get pixel data.
        byte l = (byte)stream.ReadByte();

        // Convert pixel from source format to destination format.
        pixel.__nfb00a1347147cad3e0e41714(Unsafe.As<byte, PixelColor>(ref l));

        // Write pixel to row.
        pixelRow[x] = pixel;
    }

    /// <summary>
    /// Reads three bytes into the scratch buffer and reinterprets its start as an Rgb8Pixel, so the
    /// bytes are taken in that struct's field order.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadBgrPixel<TPixel>(TPixel pixel, int x, Span<TPixel> pixelRow) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Get pixel data.
        stream.Read(scratchBuffer, 0, 3);

        // Convert pixel from source format to destination format.
        pixel.__na3308389f1db111a00dc0b02(Unsafe.As<byte, Rgb8Pixel>(ref scratchBuffer[0]));

        // Write pixel to row.
        pixelRow[x] = pixel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadBgrRow<TPixel>(int width, ImageBuffer<TPixel> image, Span<byte> row, int y) where TPixel : unmanaged, IPixel<TPixel>
    {
        stream.Read(row);
        Span<TPixel> pixelRow = image.lnk(y);

        // Converting the full scanline to the correct color type.
        IValueInfo<TPixel>.bqmy.vmu(Configuration, row, pixelRow, width);
    }

    /// <summary>
    /// Reads four bytes and passes the first three to the Pixel constructor in reverse of their
    /// stream order, with the fourth as alpha.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadBgraPixel<TPixel>(int x, TPixel pixel, Span<TPixel> pixelRow) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Get pixel data.
        stream.Read(scratchBuffer, 0, 4);
        // When the header declared zero alpha bits the fourth byte is ignored and the pixel is
        // fully opaque at 255.
        byte alpha = formatOptions.GetBitDepth() is 0 ?
            byte.MaxValue :
            scratchBuffer[3];

        // Convert pixel from source format to destination format.
        pixel.__n13ccab4b79cc8f3bde8d1246(new Pixel(scratchBuffer[2], scratchBuffer[1], scratchBuffer[0], alpha));

        // Write pixel to row.
        pixelRow[x] = pixel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadBgraRow<TPixel>(int width, ImageBuffer<TPixel> image, Span<byte> row, int y)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        stream.Read(row);
        Span<TPixel> pixelRow = image.lnk(y);

        // Converting the full scanline to the correct color type.
        IValueInfo<TPixel>.bqmy.vmw(Configuration, row, pixelRow, width);
    }

    /// <summary>
    /// Each stored value is a one-byte palette index, so at most 256 entries are reachable;
    /// ConvertPaletted16 fills the pixel by reference before it is written to the row.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPaletted16Pixel<TPixel>(Span<byte> palette, int bytesPerPixel, int x, TPixel pixel, Span<TPixel> pixelRow)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        int colorIndex = stream.ReadByte();
        ConvertPaletted16(palette, colorIndex, bytesPerPixel, ref pixel);
        pixelRow[x] = pixel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ConvertPaletted16<TPixel>(Span<byte> palette, int colorIndex, int bytesPerPixel, ref TPixel pixel)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        RgbColor4 color = default;
        // The entry starts at colorIndex * bytesPerPixel: index 5 with 2-byte entries reads
        // palette bytes 10 and 11 as one RgbColor4.
        color.__nfc0474222aaaf0aada647193(Unsafe.As<byte, RgbColor4>(ref palette.Slice(colorIndex * bytesPerPixel, bytesPerPixel)[0]));

        // Without alpha bits, the color is made opaque.
        if (!hasAlpha)
        {
            // OR-ing 0x8000 sets the top bit of the 16-bit value, the bit that holds its alpha.
            color.__nf7fee714d64c6c3915b8512f((ushort)(color.__nc912c6dfd966665a62d6b613() | 0x8000));
        }

        pixel.__nfc0474222aaaf0aada647193(color);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPaletted24Pixel<TPixel>(Span<byte> palette, int bytesPerPixel, int x, TPixel pixel, Span<TPixel> pixelRow)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        // Same indexing as the 16-bit case: index 3 with 3-byte entries starts at palette byte 9.
        int colorIndex = stream.ReadByte();

        // Get pixel data and convert it to the destination format.
        pixel.__na3308389f1db111a00dc0b02(Unsafe.As<byte, Rgb8Pixel>(ref palette.Slice(colorIndex * bytesPerPixel, bytesPerPixel)[0]));
        // Write pixel to row.
        pixelRow[x] = pixel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPaletted32Pixel<TPixel>(Span<byte> palette, int bytesPerPixel, int x, TPixel pixel, Span<TPixel> pixelRow)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        int colorIndex = stream.ReadByte();
        // The four-byte entry is reinterpreted directly as a Pixel, so palette bytes must follow
        // that struct's field order.
        pixel.__n13ccab4b79cc8f3bde8d1246(Unsafe.As<byte, Pixel>(ref palette.Slice(colorIndex * bytesPerPixel, bytesPerPixel)[0]));

        // Write pixel to row.
        pixelRow[x] = pixel;
    }

    // Decodes run-length encoded data.
    private void DecodeRle(int width, int height, Span<byte> data, int bppMod)
    {
        // pos counts pixels, not bytes, and decoding stops once width * height pixels are written;
        // data must hold at least width * height * bppMod bytes.
        int pos = 0;
        byte[] pixel = new byte[bppMod];
        int count = width * height;

        while (pos < count)
        {
            byte m = (byte)stream.ReadByte();
            // The high bit of the packet byte picks the packet kind, and the remaining bits hold
            // the pixel count minus one.
            bool x = m >> 7 == 1;
            int j;

            if (x)
            {
                // Run packet: one pixel value is read once and repeated; 0x83 gives 3 + 1 = 4
                // copies.
                j = m & 0x7F;
                stream.Read(pixel, 0, bppMod);

                int offset = pos * bppMod;
                int i = 0;
                // The pos < count test ends a packet that would pass the last pixel, so repeats
                // beyond the image are dropped instead of written past the buffer.
                while (i < j + 1 && pos < count)
                {
                    pixel.AsSpan().CopyTo(data[offset..]);
                    offset += bppMod;
                    i++;
                    pos++;
                }
            }
            else
            {
                // Raw packet: m is below 128 here, so 1 to 128 separate pixels follow, each read
                // from the stream; 0x02 reads three.
                j = m;

                int offset = pos * bppMod;
                int i = 0;
                while (i < j + 1 && pos < count)
                {
                    stream.Read(pixel, 0, bppMod);
                    pixel.AsSpan().CopyTo(data[offset..]);
                    offset += bppMod;
                    i++;
                    pos++;
                }
            }
        }
    }

    // Reads the image header from the stream and returns the origin of the image.
    private Corner ReadHeader(PooledReadStream input)
    {
        // The stream is kept in a field so the pixel readers can continue from where the header
        // ends.
        this.stream = input;

        // Read the header
        Span<byte> buffer = stackalloc byte[18];
        // The fixed header is exactly 18 bytes, read into this stack buffer and parsed by
        // PackedHeader.
        StreamExtensions4.ReadSlice(stream, buffer, 0, 18);

        this.header = PackedHeader.FromSpan(buffer);
        this.huffmanTables = new HuffmanTableSet();

        this.formatOptions = TableWriter.bbol(this.huffmanTables);
        // The header flags value is cast straight to PixelFormat2, so both use the same numbering.
        this.formatOptions.SetPixelFormat((PixelFormat2)this.header.GetFlags());
        // Only the low four bits of the reserved byte count alpha bits; 0, 1 and 8 are accepted,
        // and any other count goes to fkw.aygc with a resource message.
        int alphaBits = this.header.GetReserved() & 0xF;
        if (alphaBits != 0 && alphaBits != 1 && alphaBits != 8)
        {
            fkw.aygc(ResourceStrings.ResolveString(1898402102));
        }

        this.formatOptions.SetBitDepth((byte)alphaBits);

        // Set the alpha flag based on the number of alpha bits
        this.hasAlpha = alphaBits > 0;

        // Bits 4 and 5 of the reserved byte give the origin corner: a reserved byte of 0x28 yields
        // alpha count 8 and corner value 2.
        return (Corner)((this.header.GetReserved() & 0b11_0000) >> 4);
    }
}
