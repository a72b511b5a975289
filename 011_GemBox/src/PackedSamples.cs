/*
 * Copies a rectangle of pixels out of a packed image buffer into a tightly packed destination, and
 * surrounds 4-byte-per-pixel images with zero-filled borders. UnpackBits picks a routine by bit
 * depth. The 1-, 2- and 4-bit routines copy whole bytes when the region's first pixel starts a
 * byte, and otherwise move pixel by pixel through cursors. Source rows advance by a stride derived
 * from the full source width n, and destination rows by one derived from the region width, so the
 * output rows follow each other without gaps. AddPadding works on its own and shares no state with
 * the copy routines.
 */
using System;

internal static class PackedSamples {
#nullable enable
    /// <summary>
    /// Copies a rectangular region of packed pixel rows
    /// </summary>
    /// <param name="src_buffer">The source buffer</param>
    /// <param name="src_x">Source x offset</param>
    /// <param name="dst_buffer">Destination buffer</param>
    /// <param name="dst_x">Destination x offset</param>
    /// <param name="n">Source width in pixels</param>
    /// <param name="row_info">The region to copy</param>
    /// <param name="pixel_bits">Number of bits per pixel</param>
    public static void UnpackBits(byte[] src_buffer, int src_x, byte[] dst_buffer, int dst_x, int n, BlitOptions row_info, int pixel_bits)
    {
        // Depths other than 1, 2 and 4 are treated as whole bytes per pixel, so 24 bits becomes 3
        // bytes per pixel; the integer division drops any remainder.
        switch (pixel_bits)
        {
            case 1:
                CopyOneBitRegion(src_buffer, src_x, dst_buffer, dst_x, n, row_info);
                break;
            case 2:
                CopyTwoBitRegion(src_buffer, src_x, dst_buffer, dst_x, n, row_info);
                break;
            case 4:
                CopyFourBitRegion(src_buffer, src_x, dst_buffer, dst_x, n, row_info);
                break;
            default:
                CopyByteRegion(src_buffer, src_x, dst_buffer, dst_x, n, row_info, pixel_bits / 8);
                break;
        }
    }

    private static void CopyOneBitRegion(byte[] src_buffer, int src_x, byte[] dst_buffer, int dst_x, int n, BlitOptions row_info)
    {
        // n only sets the source stride; the region's left, top, width and height all come from
        // row_info.
        var d = PixelFormatExtensions.ComputeRowBytes(1, n);        // Source row stride
        var dd = PixelFormatExtensions.ComputeRowBytes(1, row_info.GetWidth()); // Destination row stride
        // Moves src_x to the region's top row; the column offset is added per byte later through
        // x_mask_start.
        src_x += row_info.GetTop() * d; // +row_offset
        // shift_start is the bit position of the left pixel inside its byte. The value 7 is the
        // case the code treats as unshifted, where the region begins on a byte boundary and whole
        // bytes can be copied.
        var x_mask_start = Adjustment.GetByteOffset(1, row_info.GetLeft(), out var shift_start);
        if (shift_start == 7) // no shift
        {
            // Locates the byte and bit of the region's last pixel. A shift_end of 0 means that
            // pixel is in the byte's lowest bit, so every covered byte is copied whole.
            var x_mask_end = Adjustment.GetByteOffset(1, row_info.GetLeft() + row_info.GetWidth() - 1, out var shift_end);
            if (shift_end == 0) // no shift
                for (var h = 0; h < row_info.GetHeight(); ++h)
                {
                    for (int sx = x_mask_start, dx = dst_x; sx <= x_mask_end; ++sx, ++dx)
                        dst_buffer[dx] = src_buffer[src_x + sx];
                    src_x += d;
                    dst_x += dd;
                }
            else // shift
                for (var h = 0; h < row_info.GetHeight(); ++h)
                {
                    // The strict less-than leaves the last, partly used source byte for the bit
                    // loop below.
                    for (int sx = x_mask_start, dx = dst_x; sx < x_mask_end; ++sx, ++dx)
                        dst_buffer[dx] = src_buffer[src_x + sx]; // Copy the whole bytes

                    // Now process the trailing bits
                    var sp = new BitCursor(src_buffer, src_x + x_mask_end, 7);
                    // The trailing bits go into the final byte of the destination row, found from
                    // the destination stride rather than from the byte loop's last index.
                    var dp = new BitCursor(dst_buffer, dst_x + dd - 1, 7);
                    // Copies the pixels from bit 7 down to shift_end, so a shift_end of 4 copies
                    // four pixels: bits 7, 6, 5 and 4.
                    for (var i = 7; i >= shift_end; --i)
                    {
                        dp.WriteBit(sp.ReadBit());
                        sp.Advance();
                        dp.Advance();
                    }

                    // Called with the cursor just past the last copied pixel, so it acts on the
                    // rest of the final destination byte.
                    dp.WriteBits(0);
                    src_x += d;
                    dst_x += dd;
                }
        }
        else
            for (var i = 0; i < row_info.GetHeight(); ++i)
            {
                // For a misaligned start, each pixel is moved one at a time. Reading starts at bit
                // shift_start of the first source byte, and the destination row starts at bit 7.
                var cs = new BitCursor(src_buffer, src_x + x_mask_start, shift_start);
                var dp = new BitCursor(dst_buffer, dst_x, 7);
                for (var j = 0; j < row_info.GetWidth(); ++j)
                {
                    dp.WriteBit(cs.ReadBit());
                    cs.Advance();
                    dp.Advance();
                }
                dp.WriteBits(0);
                src_x += d;
                dst_x += dd;
            }
    }

    private static void CopyTwoBitRegion(byte[] src_buffer, int src_x, byte[] dst_buffer, int dst_x, int n, BlitOptions row_info)
    {
        var d = PixelFormatExtensions.ComputeRowBytes(2, n);        // Source row stride
        var dd = PixelFormatExtensions.ComputeRowBytes(2, row_info.GetWidth()); // Destination row stride
        src_x += row_info.GetTop() * d; // +row_offset
        var x_mask_start = Adjustment.GetByteOffset(2, row_info.GetLeft(), out var shift_start);
        // Same scheme as the 1-bit routine, with two bits per sample. A shift of 6 marks a sample
        // in the top two bits, which is a byte-aligned start.
        if (shift_start == 6) // no shift
        {
            var x_mask_end = Adjustment.GetByteOffset(2, row_info.GetLeft() + row_info.GetWidth() - 1, out var shift_end);
            if (shift_end == 0) // no shift
                for (var h = 0; h < row_info.GetHeight(); ++h)
                {
                    for (int sx = x_mask_start, dx = dst_x; sx <= x_mask_end; ++sx, ++dx)
                        dst_buffer[dx] = src_buffer[src_x + sx];
                    src_x += d;
                    dst_x += dd;
                }
            else // shift
                for (var h = 0; h < row_info.GetHeight(); ++h)
                {
                    for (int sx = x_mask_start, dx = dst_x; sx < x_mask_end; ++sx, ++dx)
                        dst_buffer[dx] = src_buffer[src_x + sx]; // Copy the whole bytes

                    // Now process the trailing samples
                    var sp = new Bit6Cursor(src_buffer, src_x + x_mask_end, 6);
                    var dp = new Bit6Cursor(dst_buffer, dst_x + dd - 1, 6);
                    // Steps two bits at a time, so a shift_end of 2 copies the samples at
                    // positions 6, 4 and 2.
                    for (var i = 6; i >= shift_end; i -= 2)
                    {
                        dp.WritePair(sp.ReadPair());
                        sp.Advance();
                        dp.Advance();
                    }

                    dp.FillRemaining(0);
                    src_x += d;
                    dst_x += dd;
                }
        }
        else
            for (var i = 0; i < row_info.GetHeight(); ++i)
            {
                var cs = new Bit6Cursor(src_buffer, src_x + x_mask_start, shift_start);
                var dp = new Bit6Cursor(dst_buffer, dst_x, 6);
                for (var j = 0; j < row_info.GetWidth(); ++j)
                {
                    dp.WritePair(cs.ReadPair());
                    cs.Advance();
                    dp.Advance();
                }
                dp.FillRemaining(0);
                src_x += d;
                dst_x += dd;
            }
    }

    private static void CopyFourBitRegion(byte[] src_buffer, int src_x, byte[] dst_buffer, int dst_x, int n, BlitOptions row_info)
    {
        var d = PixelFormatExtensions.ComputeRowBytes(4, n);        // Source row stride
        var dd = PixelFormatExtensions.ComputeRowBytes(4, row_info.GetWidth()); // Destination row stride
        src_x += row_info.GetTop() * d; // +row_offset
        var x_mask_start = Adjustment.GetByteOffset(4, row_info.GetLeft(), out var shift_start);
        // With two nibbles per byte, a shift of 4 marks a region that starts in a high nibble.
        if (shift_start == 4) // no shift
        {
            var x_mask_end = Adjustment.GetByteOffset(4, row_info.GetLeft() + row_info.GetWidth() - 1, out var shift_end);
            if (shift_end == 0) // no shift
                for (var h = 0; h < row_info.GetHeight(); ++h)
                {
                    for (int sx = x_mask_start, dx = dst_x; sx <= x_mask_end; ++sx, ++dx)
                        dst_buffer[dx] = src_buffer[src_x + sx];
                    src_x += d;
                    dst_x += dd;
                }
            else // shift
                for (var h = 0; h < row_info.GetHeight(); ++h)
                {
                    for (int sx = x_mask_start, dx = dst_x; sx < x_mask_end; ++sx, ++dx)
                        dst_buffer[dx] = src_buffer[src_x + sx]; // Copy the whole bytes

                    // Now process the trailing nibble
                    var sp = new NibbleCursor(src_buffer, src_x + x_mask_end, 4);
                    var dp = new NibbleCursor(dst_buffer, dst_x + dd - 1, 4);
                    // When shift_end is 4, the loop runs once and copies only the high nibble of
                    // the last source byte.
                    for (var i = 4; i >= shift_end; i -= 4)
                    {
                        dp.WriteNibble(sp.ReadNibble());
                        sp.Advance();
                        dp.Advance();
                    }

                    dp.FillRemaining(0);
                    src_x += d;
                    dst_x += dd;
                }
        }
        else
            for (var i = 0; i < row_info.GetHeight(); ++i)
            {
                var cs = new NibbleCursor(src_buffer, src_x + x_mask_start, shift_start);
                var dp = new NibbleCursor(dst_buffer, dst_x, 4);
                for (var j = 0; j < row_info.GetWidth(); ++j)
                {
                    dp.WriteNibble(cs.ReadNibble());
                    cs.Advance();
                    dp.Advance();
                }
                dp.FillRemaining(0);
                src_x += d;
                dst_x += dd;
            }
    }

    private static void CopyByteRegion(byte[] src_buffer, int src_x, byte[] dst_buffer, int dst_x, int n, BlitOptions row_info, int pixel_bytes)
    {
        // Example: with 3 bytes per pixel, source width 10, and a region at left 2, top 1, width
        // 4, di is 30 and dd is 12. src_x gains 30, and each row copies bytes 6 through 17.
        var di = pixel_bytes * n;        // Source row stride
        var dd = pixel_bytes * row_info.GetWidth(); // Destination row stride
        src_x += row_info.GetTop() * di; // +row_offset
        var x_mask_start = pixel_bytes * row_info.GetLeft();
        // This is the inclusive index of the region's last byte in a row, hence the minus one here
        // and the <= in the loop.
        var x_mask_end = pixel_bytes * (row_info.GetLeft() + row_info.GetWidth()) - 1;
        for (var h = 0; h < row_info.GetHeight(); ++h)
        {
            for (int x = x_mask_start, dx = dst_x; x <= x_mask_end; ++x, ++dx)
                dst_buffer[dx] = src_buffer[src_x + x];
            src_x += di;
            dst_x += dd;
        }
    }

    /// <summary>
    /// Add filler bytes to an image
    /// </summary>
    /// <param name="src_buffer">The source buffer</param>
    /// <param name="src_x">Source x offset</param>
    /// <param name="dst_buffer">Destination buffer</param>
    /// <param name="dst_x">Destination x offset</param>
    /// <param name="n">Source width in pixels</param>
    /// <param name="rows">Number of source rows</param>
    /// <param name="top">Number of rows added above</param>
    /// <param name="left">Number of columns added on the left</param>
    /// <param name="right">Number of columns added on the right</param>
    /// <param name="bottom">Number of rows added below</param>
    public static void AddPadding(byte[] src_buffer, int src_x, byte[] dst_buffer, int dst_x, int n, int rows, int top, int left, int right, int bottom)
    {
        // Every pixel is taken as 4 bytes regardless of format. byte.MinValue is 0, so all padding
        // is zero bytes.
        var row_width = left + n + right;
        Array.Fill(dst_buffer, byte.MinValue, dst_x, 4 * row_width * top);
        // Example: with n 10, left 1, right 2 and top 1, row_width is 13 and the top fill is 52
        // bytes. Each row after that is 4 zero bytes, 40 copied bytes and 8 zero bytes.
        dst_x += 4 * row_width * top;
        var left_offset = 4 * left;
        var right_offset = 4 * right;
        var src_bytes = 4 * n;

        for (var i = 0; i < rows; ++i)
        {
            Array.Fill(dst_buffer, byte.MinValue, dst_x, left_offset);
            dst_x += left_offset;

            // Source rows are read back to back, with no stride beyond 4 * n bytes.
            Array.Copy(src_buffer, src_x, dst_buffer, dst_x, src_bytes);
            src_x += src_bytes;
            dst_x += src_bytes;

            Array.Fill(dst_buffer, byte.MinValue, dst_x, right_offset);
            dst_x += right_offset;
        }
        // From the starting dst_x, dst_buffer must hold 4 * row_width * (top + rows + bottom)
        // bytes, or Array.Fill and Array.Copy throw.
        Array.Fill(dst_buffer, byte.MinValue, dst_x, 4 * row_width * bottom);
    }
#nullable disable
}
