/*
 * Exposes bitmap width, height, stride, both DPI values and orientation, a flag lookup by index,
 * and WritePixels, which takes a PixelBuffer, section properties and a byte ArrayPool.
 */
using System.Buffers;

internal interface IBitmapWriter
{
    int GetWidth();

    int GetHeight();

    int GetStride();

    double GetDpiX();

    double GetDpiY();

    RotateFlipType GetOrientation();

    bool TryGetFlag(int index, out bool value);

    void WritePixels(PixelBuffer buffer, ISectionProperties properties, ArrayPool<byte> pool);
}
