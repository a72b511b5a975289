/*
 * Expands 4-bit samples into pixels of an image buffer region, two samples per byte with the high
 * nibble first, and inverts each value on the way. Each row starts on a fresh byte, so source is
 * read row by row with no bits shared between rows.
 */
using System;
using System.Runtime.CompilerServices;


internal sealed class NibbleBlockDecoder<TPixel> : PixelReaderBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    
    public NibbleBlockDecoder() {
        
    }
    
    public override void UnpackNibbles(System.ReadOnlySpan<byte> source, ImageBuffer<TPixel> target, int left, int top, int width, int height) {
        int y;
        int x;
        int offset;
        byte value;
        TPixel pixel;
        PixelColor color;
        pixel = default(TPixel);
        offset = 0;
        color = default(PixelColor);
        bool hasOddWidth = ((width & 1) == 1);
        for (y = top; (y < (top + height)); y = (y + 1)) {
            x = left;
            for (; (x < ((left + width) 
                        - 1)); ) {
                value = source[offset++];
                // Each nibble is inverted and widened to 8 bits: nibble 3 gives (15 - 3) * 17 =
                // 204, nibble 15 gives 0, and nibble 0 gives 255.
                byte high = (byte)((15 - ((value & 240) 
                                >> 4)) * 17);
                color.PackedValue = high;
                pixel.SetFromF(color);
                target[x++, y] = pixel;
                byte low = (byte)((15 - (value & 15)) * 17);
                color.PackedValue = low;
                pixel.SetFromF(color);
                target[x++, y] = pixel;
            }
            // With an odd width, the last pixel of the row comes from the high nibble of one more
            // byte, and that byte's low nibble is skipped.
            if (hasOddWidth) {
                byte last = source[offset++];
                byte lastHigh = (byte)((15 - ((last & 240) 
                                >> 4)) * 17);
                color.PackedValue = lastHigh;
                pixel.SetFromF(color);
                target[left + width - 1, y] = pixel;
            }
        }
    }
}
