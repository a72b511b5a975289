/*
 * Encodes pixel images to a stream at a bit depth taken from the format source, either as plain
 * rows through the Write8Bit to Write32Bit methods or as runs of equal pixels. The run encoder
 * walks the pixels in row order and uses CountRepeats to measure each run, writing a header byte
 * and one pixel value per run. The two-byte scratch buffer is shared by all calls on an instance.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Writes pixel data to the given stream.
/// </summary>
internal sealed partial class PixelEncoder2 : EncoderBase2
{
    private readonly MemoryAllocator memoryAllocator;
    private Configuration configuration;
    private BitDepth2? bitDepth;
    /// <summary>
    /// Scratch space for little-endian 16-bit values, reused for every such pixel.
    /// </summary>
    private readonly byte[] buffer = new byte[2];
    private readonly CompressionMode compression;

    public PixelEncoder2(IFormatSource source, MemoryAllocator allocator)
    {
        this.memoryAllocator = allocator;
        this.bitDepth = source.GetKey();
        this.compression = source.GetFormat();
    }

    /// <summary>
    /// Encodes the pixels as an image.
    /// </summary>
    /// <param name="stream">The stream to encode the image data to.</param>
    /// <param name="image">The pixel data.</param>
    private void EncodePixels<TPixel>(Stream stream, PixelImage<TPixel> image)
        where TPixel : unmanaged, IPixel<TPixel>
    {

        PixelBuffer2<TPixel> pixels = image.PixelBuffer;
        BitDepth2? depth = this.bitDepth;
        // With no bit depth, or a depth not listed below, nothing is written.
        if (depth.HasValue)
        {
            switch (depth.GetValueOrDefault())
            {
                case BitDepth2.Pixel8:
                    this.Write8Bit(stream, pixels);
                    break;
                case BitDepth2.Pixel16:
                    this.Write16Bit(stream, pixels);
                    break;
                case BitDepth2.Pixel24:
                    this.Write24Bit(stream, pixels);
                    break;
                case BitDepth2.Pixel32:
                    this.Write32Bit(stream, pixels);
                    break;
            }
        }
    }

    private void EncodeRle<TPixel>(Stream stream, PixelImage<TPixel> image)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        PixelScratch rgba = default;
        PixelBuffer2<TPixel> pixels = image.PixelBuffer;
        // Pixels are addressed by a flat index split into column and row using the buffer width,
        // so a run may continue past the end of a row.
        var pixelCount = (image.GetWidth() * image.GetHeight());
        int position = 0;
        byte runLength;
        for (; position < pixelCount; position += runLength + 1)
        {
            int x = position % pixels.GetWidth();
            int y = position / pixels.GetWidth();

            TPixel pixel = pixels[x, y];
            pixel.ToRgba32(ref rgba);

            // A run counts the pixels after the first, capped at 127, so the count fits in the low
            // seven bits while the high bit marks a run; e.g. five equal pixels give count 4,
            // header 0x84, and the position advances by 5.
            runLength = CountRepeats(pixels, x, y);
            stream.WriteByte((byte)(runLength | 0b_1000_0000));

            int luma;
            BitDepth2 depth;
            BitDepth2? depthValue = this.bitDepth;
            // The header byte has already been written, so with a null or unlisted depth no pixel
            // value follows it.
            if (depthValue.HasValue)
            {
                depth = depthValue.GetValueOrDefault();
                switch (depth)
                {
                    case BitDepth2.Pixel8:
                        // 8-bit output is a single gray level from ToLuma8.
                        luma = ToLuma8(pixel);
                        stream.WriteByte((byte)luma);
                        continue;
                    case BitDepth2.Pixel16:
                        Luma luma16 = new Luma(rgba.ToVector4());
                        // The packed Luma value goes out low byte first through the scratch
                        // buffer.
                        _ = BinaryPrimitives.TryWriteInt16LittleEndian(this.buffer, (short)luma16.GetPackedValue());
                        stream.WriteByte(this.buffer[0]);
                        stream.WriteByte(this.buffer[1]);
                        continue;
                    case BitDepth2.Pixel24:
                        // Colour bytes go out in blue, green, red order, with alpha added last at
                        // 32 bits.
                        stream.WriteByte(rgba.B);
                        stream.WriteByte(rgba.G);
                        stream.WriteByte(rgba.R);
                        continue;
                    default:
                        if (depth != BitDepth2.Pixel32)
                        {
                            continue;
                        }
                        stream.WriteByte(rgba.B);
                        stream.WriteByte(rgba.G);
                        stream.WriteByte(rgba.R);
                        stream.WriteByte(rgba.A);
                        continue;
                }
            }
        }
    }

    private byte CountRepeats<TPixel>(PixelBuffer2<TPixel> pixels, int x, int y) where TPixel : unmanaged, IPixel<TPixel>
    {
        byte count = 0;

        TPixel start = pixels[x, y];
        for (int i = y; i < pixels.GetHeight(); i++)
        {
            // The start row continues after the start pixel; every later row is scanned from
            // column 0.
            for (int j = i == y ? x + 1 : 0; j < pixels.GetWidth(); j++)
            {
                TPixel current = pixels[j, i];

                if (start.Equals(current))
                {
                    count++;
                }
                else
                {
                    return count;
                }

                // Stopping at 127 keeps the value within seven bits.
                if (count >= 127)
                {
                    return count;
                }
            }
        }

        // Reaching the last pixel ends the run, so a run starting at the last pixel returns 0.
        return count;
    }

    private IMemoryOwner<byte> AllocateRow(int width, int bytesPerPixel)
    {
        // Passes the width, bytes per pixel and 0 to MemoryPool.Allocate; the caller owns the
        // returned memory and must dispose of it.
        return MemoryPool.Allocate(memoryAllocator, width, bytesPerPixel, 0);
    }

    /// <summary>
    /// Converts the pixel to an 8 bit grayscale value.
    /// </summary>
    /// <typeparam name="TPixel">The pixel type.</typeparam>
    /// <param name="pixel">The source pixel to convert.</param>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ToLuma8<TPixel>(TPixel pixel) where TPixel : unmanaged, IPixel<TPixel>
    {
        Vector4 v = pixel.ToVector4();
        // Uses the pixel's Vector4 form and passes 256 to ColorMath2.GetLuma for the 8-bit case.
        return ColorMath2.GetLuma(ref v, 256);
    }
}
