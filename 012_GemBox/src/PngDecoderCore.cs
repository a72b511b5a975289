/*
 * Decodes images from a stream that begins with an 18-byte header. ReadFileHeader must run first.
 * It stores the stream that every reader below pulls from, parses the header, and records the
 * pixel format and the alpha bit count. Decode calls it and returns only an Extent with format,
 * width, height and settings. The row and pixel readers turn uncompressed, palette-indexed and
 * run-length packed data into TPixel rows. InvertX and InvertY turn the header's origin bits into
 * mirrored column and row order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

#pragma warning disable CS0162

internal sealed class PngDecoderCore : ImageDecoder2
{
    private ExportSettings settings;

    private PixelOptions pixelOptions;

    private dsv fileHeader;

    private readonly MemoryAllocatorBase memoryAllocator;

    private ByteSource currentStream;

    private readonly IStreamLoader options;

    private bool hasAlpha;

    private readonly RenderContext configuration;

    /// <summary>
    /// The 3- and 4-byte pixel readers reuse this buffer, so together with currentStream it ties an
    /// instance to one stream at a time.
    /// </summary>
    private readonly byte[] scratchBuffer = new byte[4];

    public PngDecoderCore(RenderContext configuration, IStreamLoader options)
    {
        this.configuration = configuration;
        memoryAllocator = configuration.rom();
        this.options = options;
    }

    public RenderContext Configuration => configuration;

    /// <summary>
    /// Meaningful only after ReadFileHeader has filled fileHeader.
    /// </summary>
    public Handle GetSize() => new Handle((int) fileHeader.aipc(), (int) fileHeader.aipd());

    /// <summary>
    /// Each row is written to the row that InvertY selects. When InvertX is set, the inner loop
    /// runs right to left, so the first index read from the stream lands in the last column.
    /// Palette entry sizes other than 2, 3 or 4 bytes leave the rows unwritten.
    /// </summary>
    private void ReadPaletted<TPixel>(int width, int height, RowAccessor<TPixel> pixels, Span<byte> palette, int colorMapPixelSizeInBytes, cns origin)
        where TPixel : unmanaged, IElement<TPixel>
    {
        TPixel color = default(TPixel);

        bool invertX = InvertX(origin);

        for (int y = 0; y < height; y++)
        {
            int newY = InvertY(y, height, origin);
            Span<TPixel> pixelSpan = pixels.GetRow(newY);

            switch (colorMapPixelSizeInBytes)
            {
                case 4:
                    if (invertX)
                    {
                        for (int x = width - 1; x >= 0; x--)
                            ReadPalettedPixel32(palette, 4, x, color, pixelSpan);
                    }
                    else
                    {
                        for (int x = 0; x < width; x++)
                            ReadPalettedPixel32(palette, 4, x, color, pixelSpan);
                    }

                    break;
                case 3:
                    if (invertX)
                    {
                        for (int x = width - 1; x >= 0; x--)
                            ReadPalettedPixel24(palette, 3, x, color, pixelSpan);
                    }
                    else
                    {
                        for (int x = 0; x < width; x++)
                            ReadPalettedPixel24(palette, 3, x, color, pixelSpan);
                    }

                    break;
                case 2:
                    if (invertX)
                    {
                        for (int x = width - 1; x >= 0; x--)
                            ReadPalettedPixel16(palette, 2, x, color, pixelSpan);
                    }
                    else
                    {
                        for (int x = 0; x < width; x++)
                            ReadPalettedPixel16(palette, 2, x, color, pixelSpan);
                    }

                    break;
            }
        }
    }

    public Extent Decode(ByteSource stream, CancellationToken cancellationToken)
    {
        ReadFileHeader(stream);
        return new cej(new PixelFormatInfo((int) fileHeader.aipe()), fileHeader.aipc(), fileHeader.aipd(), settings);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadFirstFormatRow<TPixel>(int x, RowAccessor<TPixel> pixels, Span<byte> row, int y)
        where TPixel : unmanaged, IElement<TPixel>
    {
        // Reads one raw row into the caller's buffer, then converts x pixels with the dpx
        // converter; the buffer's length sets how many bytes are consumed.
        currentStream.Read(row);
        Span<TPixel> pixelSpan = pixels.GetRow(y);
        dpx<TPixel>.apdx.ahsh(Configuration, row, pixelSpan, x);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPixel8<TPixel>(TPixel alpha, int x, Span<TPixel> pixelSpan)
        where TPixel : unmanaged, IElement<TPixel>
    {
        // One byte per pixel, reinterpreted in place as PixelValueB.
        byte intensity = (byte) currentStream.ReadByte();

        alpha.__n736c7b7f5fdca903707b4f55(Unsafe.As<byte, PixelValueB>(ref intensity));
        pixelSpan[x] = alpha;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPixel24<TPixel>(TPixel alpha, int x, Span<TPixel> pixelSpan)
        where TPixel : unmanaged, IElement<TPixel>
    {
        currentStream.Read(scratchBuffer, 0, 3);
        alpha.__n71690fde26c95fe4ead2ab49(Unsafe.As<byte, cxz>(ref scratchBuffer[0]));
        pixelSpan[x] = alpha;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadSecondFormatRow<TPixel>(int x, RowAccessor<TPixel> pixels, Span<byte> row, int y)
        where TPixel : unmanaged, IElement<TPixel>
    {
        currentStream.Read(row);
        Span<TPixel> pixelSpan = pixels.GetRow(y);
        dpx<TPixel>.apdx.ahsd(Configuration, row, pixelSpan, x);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPixel32<TPixel>(int x, TPixel alpha, Span<TPixel> pixelSpan)
        where TPixel : unmanaged, IElement<TPixel>
    {
        currentStream.Read(scratchBuffer, 0, 4);
        // Bytes 2, 1 and 0 are passed to doo in that order. With zero alpha bits the fourth byte
        // is ignored and 255 is used instead, so {10, 20, 30, 40} becomes doo(30, 20, 10, 255).
        byte a = pixelOptions.GetQuality() == 0 ? byte.MaxValue : scratchBuffer[3];
        alpha.__nb98aa4170dabbfe32738c138(new doo(scratchBuffer[2], scratchBuffer[1], scratchBuffer[0], a));

        pixelSpan[x] = alpha;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadThirdFormatRow<TPixel>(int width, RowAccessor<TPixel> pixels, Span<byte> row, int y)
        where TPixel : unmanaged, IElement<TPixel>
    {
        currentStream.Read(row);
        Span<TPixel> span = pixels.GetRow(y);
        dpx<TPixel>.apdx.ahsf(Configuration, row, span, width);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPalettedPixel16<TPixel>(Span<byte> palette, int bytesPerPixel, int x, TPixel alpha, Span<TPixel> pixelSpan)
        where TPixel : unmanaged, IElement<TPixel>
    {
        // Palette indices are a single byte, so at most 256 entries can be reached. An index past
        // the end of the palette makes Slice throw.
        int index = currentStream.ReadByte();

        SetPalettedColor16(palette, index, bytesPerPixel, ref alpha);
        pixelSpan[x] = alpha;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void SetPalettedColor16<TPixel>(Span<byte> palette, int index, int bytesPerPixel, ref TPixel alpha)
        where TPixel : unmanaged, IElement<TPixel>
    {
        op color = default;

        color.__n00c2bc122be6d80a3e4f1a2c(Unsafe.As<byte, op>(ref palette.Slice(index * bytesPerPixel, bytesPerPixel)[0]));

        // Without alpha bits, the top bit of the 16-bit value is forced on; for example, 0x1234
        // becomes 0x9234.
        if (!hasAlpha)
            color.__n07ef14af0a9c988a56d56a10((ushort) (color.__n664237f6933be71f1135dbba() | 32768));

        alpha.__n00c2bc122be6d80a3e4f1a2c(color);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPalettedPixel24<TPixel>(Span<byte> row, int before, int y, TPixel alpha, Span<TPixel> pixelSpan)
        where TPixel : unmanaged, IElement<TPixel>
    {
        int index = currentStream.ReadByte();

        // Here row is the palette and before is the size of one entry. The entry at index × before
        // is reinterpreted as cxz and stored at column y.
        alpha.__n71690fde26c95fe4ead2ab49(Unsafe.As<byte, cxz>(ref row.Slice(index * before, before)[0]));
        pixelSpan[y] = alpha;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ReadPalettedPixel32<TPixel>(Span<byte> row, int before, int y, TPixel alpha, Span<TPixel> pixelSpan)
        where TPixel : unmanaged, IElement<TPixel>
    {
        int index = currentStream.ReadByte();

        alpha.__nb98aa4170dabbfe32738c138(Unsafe.As<byte, doo>(ref row.Slice(index * before, before)[0]));
        pixelSpan[y] = alpha;
    }

    /// <summary>
    /// Unpacks width × height pixels into row, which must hold at least that many times
    /// bytesPerPixel bytes. A header byte with its top bit set starts a run: one pixel value
    /// repeated (low 7 bits + 1) times, so 0x83 gives 4 copies. Any other header byte is followed
    /// by (byte + 1) literal pixels, so 0x02 reads 3. Counts are capped at the number of pixels
    /// still missing, so writes never go past that total.
    /// </summary>
    private void ReadRle(int width, int height, Span<byte> row, int bytesPerPixel)
    {
        int ptr = 0;
        byte[] percentBuffer = new byte[bytesPerPixel];

        int size = width * height;

        while (ptr < size)
        {
            byte newByte = (byte) currentStream.ReadByte();

            if (newByte >> 7 == 1)
            {
                int count = Math.Min(newByte & 0x7F, size - ptr - 1);
                currentStream.Read(percentBuffer, 0, bytesPerPixel);
                int index = ptr * bytesPerPixel;

                for (int rangeIndex = 0; rangeIndex < count + 1; rangeIndex++)
                {
                    new ReadOnlySpan<byte>(percentBuffer).CopyTo(
                        row.Slice(index));

                    index += bytesPerPixel;
                    ptr++;
                }
            }
            else
            {
                int count = Math.Min(newByte, size - ptr - 1);
                int index = ptr * bytesPerPixel;

                for (int rangeIndex = 0; rangeIndex < count + 1; rangeIndex++)
                {
                    currentStream.Read(percentBuffer, 0, bytesPerPixel);

                    new ReadOnlySpan<byte>(percentBuffer).CopyTo(
                        row.Slice(index));

                    index += bytesPerPixel;
                    ptr++;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int InvertY(int y, int height, cns origin)
    {
        // Bottom origins flip the rows: with a height of 10, row 0 becomes row 9.
        if (InvertY(origin))
            return height - y - 1;

        return y;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool InvertY(cns origin) => origin == cns.BottomLeft || origin == cns.BottomRight;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int InvertX(int x, int width, cns origin)
    {
        if (InvertX(origin))
            return width - x - 1;

        return x;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool InvertX(cns origin) => origin == cns.BottomRight || origin == cns.TopRight;

    private cns ReadFileHeader(ByteSource stream)
    {
        // This is stored first because every row and pixel reader reads from currentStream.
        currentStream = stream;

        Span<byte> buffer = stackalloc byte[18];
        StreamReadHelper.rfw(currentStream, buffer, 0, 18);

        fileHeader = dsv.aipg(buffer);
        settings = new ExportSettings();
        pixelOptions = avd.phn(settings);
        pixelOptions.SetPixelFormat((PixelFormat3) fileHeader.aipe());

        // Only the low four bits of this header byte hold the alpha bit count. The values 0, 1 and
        // 8 are accepted; anything else throws through ThrowHelper.
        int flags = fileHeader.aipf() & 0xF;

        if (flags != 0 && flags != 1 && flags != 8)
            ThrowHelper.Throw(StringResources.GetString(1104323583));

        pixelOptions.SetQuality((byte) flags);
        // The count is kept as the quality setting, which ReadPixel32 checks. Any nonzero count
        // enables alpha for 16-bit palette entries.
        hasAlpha = flags > 0;

        // Bits 4 and 5 of the same byte give the origin; for example, 0x28 yields alpha count 8
        // and origin value 2.
        return (cns) ((fileHeader.aipf() & 0x30) >> 4);
    }
}
