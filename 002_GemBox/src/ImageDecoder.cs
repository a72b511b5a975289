/*
 * Image decoder that reports size, bit depth, resolution and color profile, then decodes rows into
 * a graphics context, with an ArrayPool of bytes handed in for buffers.
 */
using System.Buffers;

internal interface ImageDecoder
{
    int GetBitDepth();
    int GetWidth();
    int GetHeight2();
    double GetDpiX();
    double GetDpiY();
    ImageTransform GetColorProfile();
    bool TryGetFlag(int index, out bool value);
    void DecodeRows(IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> pool);
}
