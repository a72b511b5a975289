/*
 * Remaps 8-bit pixel values in place through a byte lookup table; any value at or past the table's
 * end becomes 255.
 */
using System.Runtime.CompilerServices;

internal sealed class AlphaUnpacker : PixelConverter2 {
    private readonly byte[] lookup;

    public AlphaUnpacker(byte[] map) {
        lookup = map;
    }

    [SpecialName]
    protected override int GetBitDepth() => 8;

    public override void ApplyLookup(byte[] pixels, int index, int stride, int height) {
        // Walks stride × height bytes starting at index; with a 4-entry table, 2 becomes lookup[2]
        // and 7 becomes 255.
        int i = 0, j = stride * height;
        while (i < j) {
            int value = pixels[index];
            pixels[index] = (value < lookup.Length) ? lookup[value] : byte.MaxValue;
            i++;
            index++;
        }
    }
}
