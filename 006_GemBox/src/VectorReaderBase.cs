/*
 * Base for readers that decode raw bytes into a rectangle of pixels in an ImageBuffer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;


internal abstract class VectorReaderBase<T>
    where T : unmanaged, IPixel<T>
{

    public abstract void ReadFloats(ReadOnlySpan<byte> value, ImageBuffer<T> pixelData, int startX, int startY, int endX, int endY);

}
