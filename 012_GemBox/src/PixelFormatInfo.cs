/*
 * Records a pixel format's bit depth and an optional transparent colour. The generic Create
 * helpers derive the depth from the pixel struct's size, so a 4-byte pixel type gives 32 bits.
 */
using System.Runtime.CompilerServices;

internal sealed class PixelFormatInfo {
    private readonly int bitsPerPixel;
    /// <summary>
    /// Null when the one-argument constructor is used.
    /// </summary>
    private readonly Color2? transparentColor;
    public PixelFormatInfo(int bits) {
        this.bitsPerPixel = bits;
    }
    public PixelFormatInfo(int bits, Color2 transparent) : this(bits) {
        this.transparentColor = transparent;
    }
    public int BitsPerPixel() => this.bitsPerPixel;
    public Color2? TransparentColor() => this.transparentColor;
    internal static PixelFormatInfo Create<TPixel>() where TPixel : unmanaged, IElement<TPixel> => new PixelFormatInfo(Unsafe.SizeOf<TPixel>() * 8);
    internal static PixelFormatInfo Create<TPixel>(Color2 transparent) where TPixel : unmanaged, IElement<TPixel> => new PixelFormatInfo(Unsafe.SizeOf<TPixel>() * 8, transparent);
}
