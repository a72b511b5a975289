/*
 * Decodes tightly packed 32-bit float RGB triples, 12 bytes per pixel, into rows of an image
 * buffer. Alpha is always set to 1. The byte order chosen at construction decides whether each
 * float's bytes are reversed before conversion.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;


internal sealed partial class Vector4Reader<T> : VectorReaderBase<T>
    where T : unmanaged, IPixel<T>
{

    public Vector4Reader(bool bigEndian)
    {
        this.bigEndian = bigEndian;
    }


    public override void ReadFloats(ReadOnlySpan<byte> value, ImageBuffer<T> pixelData, int startX, int startY, int endX, int endY)
    {
        T initialColor = default(T);
        // One pixel value is reused for every pixel; each assignment into the row stores a copy of
        // it.
        initialColor.__n76542da1a12fabc19f4c7cf7(MathUtil.auoi());
        int index = 0;
        // A single 4-byte scratch array is reused for every component, so BitConverter can read
        // from an array without a new allocation each time.
        var colorTuple = new byte[4];
        // endY acts as a row count and endX as a row width: startY 10 with endY 4 fills rows 10 to
        // 13. index keeps running across rows, so the input must hold endX*endY*12 bytes.
        for (int y = startY; y < startY + endY; y++)
        {
            var rowColors = pixelData.bsjx(y).Slice(startX, endX);
            if (bigEndian)
            {
                for (int x = 0; x < rowColors.Length; x++)
                {
                    value.Slice(index, 4).CopyTo(colorTuple);
                    // Reversing the four bytes turns a big-endian float into the byte order that
                    // BitConverter reads on a little-endian machine.
                    Array.Reverse(colorTuple);
                    var r = BitConverter.ToSingle(colorTuple, 0);
                    index += 4;
                    value.Slice(index, 4).CopyTo(colorTuple);
                    Array.Reverse(colorTuple);
                    var g = BitConverter.ToSingle(colorTuple, 0);
                    index += 4;
                    value.Slice(index, 4).CopyTo(colorTuple);
                    Array.Reverse(colorTuple);
                    var b = BitConverter.ToSingle(colorTuple, 0);
                    index += 4;
                    System.Numerics.Vector4 vector = new System.Numerics.Vector4(r, g, b, 1);
                    initialColor.__n76542da1a12fabc19f4c7cf7(vector);
                    rowColors[x] = initialColor;
                }
            }
            else
            {
                for (int x = 0; x < rowColors.Length; x++)
                {
                    value.Slice(index, 4).CopyTo(colorTuple);
                    var r = BitConverter.ToSingle(colorTuple, 0);
                    index += 4;
                    value.Slice(index, 4).CopyTo(colorTuple);
                    var g = BitConverter.ToSingle(colorTuple, 0);
                    index += 4;
                    value.Slice(index, 4).CopyTo(colorTuple);
                    var b = BitConverter.ToSingle(colorTuple, 0);
                    index += 4;
                    System.Numerics.Vector4 vector = new System.Numerics.Vector4(r, g, b, 1);
                    initialColor.__n76542da1a12fabc19f4c7cf7(vector);
                    rowColors[x] = initialColor;
                }
            }
        }
    }

}
