/*
 * Decodes pixels stored as three 32-bit floats (R, G, B) from a byte span into a rectangle of an
 * image buffer. Each pixel takes 12 bytes, and alpha is always 1. The constructor flag chooses
 * whether each float's four bytes are reversed before conversion.
 */
using System;

sealed partial class Vector4Reader<T> : ElementReader<T> where T : unmanaged, IPixel<T> {

    /// <summary>
    /// This flag is read once per row to choose the reversed or direct decode loop.
    /// </summary>
    public Vector4Reader(bool reverseEndianess) {
        xpg = reverseEndianess;
    }

    public override void __n8c8e4827f4e22aaccf6daba1(ReadOnlySpan<byte> data, ImageBuffer<T> destination, int xDestination, int yDestination, int width, int height) {
        var color = default(T);
        // The pixel value is seeded once; every pixel afterwards overwrites it with the same
        // setter.
        color.__n92c549969775f4b17ce6bdd0(ColorFactory.yfz());
        // The offset runs on across rows, so data needs width × height × 12 bytes. For example, a
        // 4×2 region needs 96 bytes.
        int index = 0;

        // A reused scratch array is needed because BitConverter.ToSingle takes a byte array.
        var colorSampleBytes = new byte[4];
        for (int k = yDestination; k < yDestination + height; k++) {
            // Writes stay inside columns xDestination to xDestination + width - 1 of row k.
            var row = destination.nyb(k).Slice(xDestination, width);

            if (xpg) {
                for (int j = 0; j < row.Length; j++) {
                    data.Slice(index, 4).CopyTo(colorSampleBytes);
                    // BitConverter reads in machine byte order, so reversing decodes floats stored
                    // in the opposite order.
                    Array.Reverse(colorSampleBytes);
                    float R = BitConverter.ToSingle(colorSampleBytes, 0);
                    index += 4;

                    data.Slice(index, 4).CopyTo(colorSampleBytes);
                    Array.Reverse(colorSampleBytes);
                    float G = BitConverter.ToSingle(colorSampleBytes, 0);
                    index += 4;

                    data.Slice(index, 4).CopyTo(colorSampleBytes);
                    Array.Reverse(colorSampleBytes);
                    float B = BitConverter.ToSingle(colorSampleBytes, 0);
                    index += 4;

                    var fColor = new System.Numerics.Vector4(R, G, B, 1.0f);

                    color.__n92c549969775f4b17ce6bdd0(fColor);
                    // T is an unmanaged struct, so this assignment copies the value and reusing
                    // color is harmless.
                    row[j] = color;
                }
            } else {
                for (int j = 0; j < row.Length; j++) {
                    data.Slice(index, 4).CopyTo(colorSampleBytes);
                    float R = BitConverter.ToSingle(colorSampleBytes, 0);
                    index += 4;

                    data.Slice(index, 4).CopyTo(colorSampleBytes);
                    float G = BitConverter.ToSingle(colorSampleBytes, 0);
                    index += 4;

                    data.Slice(index, 4).CopyTo(colorSampleBytes);
                    float B = BitConverter.ToSingle(colorSampleBytes, 0);
                    index += 4;

                    var fColor = new System.Numerics.Vector4(R, G, B, 1.0f);

                    color.__n92c549969775f4b17ce6bdd0(fColor);
                    row[j] = color;
                }
            }
        }
    }
}
