/*
 * Routes pixel data between a ByteReader and an image buffer through one of five routines chosen
 * by color type and bit depth. Each routine gets the same settings, buffer and reader. The static
 * constructor sets White2 and Black2 from 255 and 0.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed partial class PixelEncoder
{
    static PixelEncoder()
    {
        White2 = new NormalizedVector4SourceF(255);
        Black2 = new NormalizedVector4SourceF(0);
    }

    public static void EncodePixels<TPixel>(ExecutionSettings settings, ImageBuffer<TPixel> buffer, ByteReader reader, ColorType colorType, BitDepth bitDepth) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Grayscale and Rgb each split on whether the depth is BitDepth.Byte, and any other depth
        // takes the second routine. Every other color type goes to ajpn regardless of depth.
        if (colorType == ColorType.Grayscale)
        {
            if (bitDepth == BitDepth.Byte)
            {
                ajpj(settings, buffer, reader);
            }
            else
            {
                ajpk(settings, buffer, reader);
            }
        }
        else if (colorType == ColorType.Rgb)
        {
            if (bitDepth == BitDepth.Byte)
            {
                ajpl(settings, buffer, reader);
            }
            else
            {
                ajpm(settings, buffer, reader);
            }
        }
        else
        {
            ajpn(settings, buffer, reader);
        }
    }
}
