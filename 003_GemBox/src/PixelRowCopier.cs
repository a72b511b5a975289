/// <summary>
/// Copies a rectangle of pixels from a source bitmap buffer into a target buffer sized to the
/// region, one row at a time. It also builds a zero-bordered copy of 32-bit rows. CopyRows picks a
/// routine by bits per pixel. The 1, 2 and 4 bpp routines copy whole bytes when the region starts
/// on a byte boundary and move single pixels through bit cursors when it does not. Every other
/// value goes to a plain byte routine. Each routine first moves the source offset down Y rows.
/// After that, the source offset steps by the source-width stride and the target offset by the
/// region-width stride for each row.
/// </summary>
internal static class PixelRowCopier
{
    /// <summary>
    /// Copy the pixels of a region from one bitmap buffer to another,
    /// choosing the copy routine by the bits per pixel.
    /// </summary>
    public static void CopyRows(byte[] source, int sourceOffset, byte[] target, int targetOffset, int sourceWidth, FilterDefaults region, int bitsPerPixel)
    {
        // Only 1, 2 and 4 get bit-packed routines. Any other value goes to the byte routine with
        // bitsPerPixel / 8 bytes per pixel, so 8, 16, 24 and 32 give 1, 2, 3 and 4.
        switch (bitsPerPixel)
        {
            case 1:
                CopyRows1Bpp(source, sourceOffset, target, targetOffset, sourceWidth, region);
                break;
            case 2:
                CopyRows2Bpp(source, sourceOffset, target, targetOffset, sourceWidth, region);
                break;
            case 4:
                CopyRows4Bpp(source, sourceOffset, target, targetOffset, sourceWidth, region);
                break;
            default:
                CopyRowsBytes(source, sourceOffset, target, targetOffset, sourceWidth, region, bitsPerPixel / 8);
                break;
        }
    }
    /// <summary>
    /// Copy the pixels of a region, 1bpp.
    /// </summary>
    private static void CopyRows1Bpp(byte[] source, int sourceOffset, byte[] target, int targetOffset, int sourceWidth, FilterDefaults region)
    {
        // Source rows are laid out by the full source width and target rows by the region width
        // alone, so the target holds just the region, packed row after row.
        int sourceStride = PixelFormatExtensions.GetStride(1, sourceWidth);
        int targetStride = PixelFormatExtensions.GetStride(1, region.GetWidth());
        // The Y rows above the region are skipped once. From here on, sourceOffset marks the start
        // of the current source row and firstByte is added to it for each row.
        sourceOffset += region.GetY() * sourceStride;
        int sourceByte, partialSourceByte, firstByte, lastByte, row, targetByte, partialRow, partialTargetByte, shift, shiftedRow, column, firstShift;
        // firstShift is the bit position of the region's first pixel within firstByte. The target
        // cursors start a byte at 7, so a firstShift of 7 means the region starts on a byte
        // boundary.
        firstByte = BitmapFilter.GetByteOffset(1, region.GetX(), out firstShift);
        if (firstShift == 7)
        {
            int lastShift;
            // With an aligned start, the byte and bit of the region's last pixel show whether each
            // row also ends on a byte boundary.
            lastByte = BitmapFilter.GetByteOffset(1, region.GetX() + region.GetWidth() - 1, out lastShift);
            // A lastShift of 0 puts the last pixel in the lowest bit, so every row is a run of
            // whole bytes from firstByte to lastByte that can be copied unchanged.
            if (lastShift == 0)
            {
                for (row = 0; row < region.GetHeight(); row++)
                {
                    sourceByte = firstByte;
                    targetByte = targetOffset;
                    while (sourceByte <= lastByte)
                    {
                        target[targetByte] = source[sourceOffset + sourceByte];
                        sourceByte++;
                        targetByte++;
                    }
                    sourceOffset += sourceStride;
                    targetOffset += targetStride;
                }
                return;
            }
            // Aligned start with a ragged end: bytes before lastByte are copied as they are, then
            // the 8 - lastShift leading bits of lastByte are copied bit by bit. With lastShift 3
            // that is bits 7, 6, 5, 4 and 3, which is five pixels.
            for (partialRow = 0; partialRow < region.GetHeight(); partialRow++)
            {
                partialSourceByte = firstByte;
                partialTargetByte = targetOffset;
                while (partialSourceByte < lastByte)
                {
                    target[partialTargetByte] = source[sourceOffset + partialSourceByte];
                    partialSourceByte++;
                    partialTargetByte++;
                }

                BitCursor sourceCursor = new BitCursor(source, sourceOffset + lastByte, 7);
                // The trailing bits go into the last byte of the target row, at targetOffset +
                // targetStride - 1, starting from its top bit.
                BitCursor targetCursor = new BitCursor(target, targetOffset + targetStride - 1, 7);
                shift = 7;
                while (shift >= lastShift)
                {
                    targetCursor.SetBit(sourceCursor.Bit());
                    shift--;
                    sourceCursor.MoveForward();
                    targetCursor.MoveForward();
                }
                targetCursor.WriteBits(0);
                sourceOffset += sourceStride;
                targetOffset += targetStride;
            }
            return;
        }
        // Unaligned start: every pixel is moved one at a time, read from firstShift in the source
        // and written from bit 7 of the target row, so each row is shifted into alignment. With
        // firstShift 5, source bit 5 lands in target bit 7.
        for (shiftedRow = 0; shiftedRow < region.GetHeight(); shiftedRow++)
        {
            BitCursor shiftedSource = new BitCursor(source, sourceOffset + firstByte, firstShift);
            BitCursor shiftedTarget = new BitCursor(target, targetOffset, 7);
            column = 0;
            // This loop counts pixels rather than bytes, so each row stops exactly at the region's
            // right edge whatever its alignment.
            while (column < region.GetWidth())
            {
                shiftedTarget.SetBit(shiftedSource.Bit());
                column++;
                shiftedSource.MoveForward();
                shiftedTarget.MoveForward();
            }
            shiftedTarget.WriteBits(0);
            sourceOffset += sourceStride;
            targetOffset += targetStride;
        }
    }
    /// <summary>
    /// Copy the pixels of a region, 2bpp.
    /// </summary>
    private static void CopyRows2Bpp(byte[] source, int sourceOffset, byte[] target, int targetOffset, int sourceWidth, FilterDefaults region)
    {
        // This follows the same scheme as the 1bpp routine with two-bit pixels. Shifts step by 2
        // from 6, giving four pixels per byte at 6, 4, 2 and 0, so 6 marks a byte-aligned start
        // and 0 an aligned end.
        int sourceStride = PixelFormatExtensions.GetStride(2, sourceWidth);
        int targetStride = PixelFormatExtensions.GetStride(2, region.GetWidth());
        sourceOffset += region.GetY() * sourceStride;
        int sourceByte, partialSourceByte, firstByte, lastByte, row, targetByte, partialRow, partialTargetByte, shift, shiftedRow, column, firstShift;
        firstByte = BitmapFilter.GetByteOffset(2, region.GetX(), out firstShift);
        if (firstShift == 6)
        {
            int lastShift;
            lastByte = BitmapFilter.GetByteOffset(2, region.GetX() + region.GetWidth() - 1, out lastShift);
            if (lastShift == 0)
            {
                for (row = 0; row < region.GetHeight(); row++)
                {
                    sourceByte = firstByte;
                    targetByte = targetOffset;
                    while (sourceByte <= lastByte)
                    {
                        target[targetByte] = source[sourceOffset + sourceByte];
                        sourceByte++;
                        targetByte++;
                    }
                    sourceOffset += sourceStride;
                    targetOffset += targetStride;
                }
                return;
            }
            // With a ragged end, the last byte yields (6 - lastShift) / 2 + 1 pixels. With
            // lastShift 2 the loop runs for shifts 6, 4 and 2, which is three pixels.
            for (partialRow = 0; partialRow < region.GetHeight(); partialRow++)
            {
                partialSourceByte = firstByte;
                partialTargetByte = targetOffset;
                while (partialSourceByte < lastByte)
                {
                    target[partialTargetByte] = source[sourceOffset + partialSourceByte];
                    partialSourceByte++;
                    partialTargetByte++;
                }
                BitCursor2 sourceCursor = new BitCursor2(source, sourceOffset + lastByte, 6);
                BitCursor2 targetCursor = new BitCursor2(target, targetOffset + targetStride - 1, 6);
                shift = 6;
                while (shift >= lastShift)
                {
                    targetCursor.SetValue(sourceCursor.GetValue());
                    shift -= 2;
                    sourceCursor.Advance();
                    targetCursor.Advance();
                }
                targetCursor.FillRemaining(0);
                sourceOffset += sourceStride;
                targetOffset += targetStride;
            }
            return;
        }
        // Unaligned start: pixels are moved one at a time from firstShift in the source to shift 6
        // at the start of the target row.
        for (shiftedRow = 0; shiftedRow < region.GetHeight(); shiftedRow++)
        {
            BitCursor2 shiftedSource = new BitCursor2(source, sourceOffset + firstByte, firstShift);
            BitCursor2 shiftedTarget = new BitCursor2(target, targetOffset, 6);
            column = 0;
            while (column < region.GetWidth())
            {
                shiftedTarget.SetValue(shiftedSource.GetValue());
                column++;
                shiftedSource.Advance();
                shiftedTarget.Advance();
            }
            shiftedTarget.FillRemaining(0);
            sourceOffset += sourceStride;
            targetOffset += targetStride;
        }
    }
    /// <summary>
    /// Copy the pixels of a region, 4bpp.
    /// </summary>
    private static void CopyRows4Bpp(byte[] source, int sourceOffset, byte[] target, int targetOffset, int sourceWidth, FilterDefaults region)
    {
        // Four-bit variant: shifts step by 4 from 4, giving two pixels per byte at 4 and 0, so 4
        // marks a byte-aligned start.
        int sourceStride = PixelFormatExtensions.GetStride(4, sourceWidth);
        int targetStride = PixelFormatExtensions.GetStride(4, region.GetWidth());
        sourceOffset += region.GetY() * sourceStride;
        int sourceByte, partialSourceByte, firstByte, lastByte, row, targetByte, partialRow, partialTargetByte, shift, shiftedRow, column, firstShift;
        firstByte = BitmapFilter.GetByteOffset(4, region.GetX(), out firstShift);
        if (firstShift == 4)
        {
            int lastShift;
            lastByte = BitmapFilter.GetByteOffset(4, region.GetX() + region.GetWidth() - 1, out lastShift);
            if (lastShift == 0)
            {
                for (row = 0; row < region.GetHeight(); row++)
                {
                    sourceByte = firstByte;
                    targetByte = targetOffset;
                    while (sourceByte <= lastByte)
                    {
                        target[targetByte] = source[sourceOffset + sourceByte];
                        sourceByte++;
                        targetByte++;
                    }
                    sourceOffset += sourceStride;
                    targetOffset += targetStride;
                }
                return;
            }
            // Aligned start whose last pixel is not at shift 0. With lastShift 4 the loop below
            // runs once and copies only the high nibble into the last byte of the target row.
            for (partialRow = 0; partialRow < region.GetHeight(); partialRow++)
            {
                partialSourceByte = firstByte;
                partialTargetByte = targetOffset;
                while (partialSourceByte < lastByte)
                {
                    target[partialTargetByte] = source[sourceOffset + partialSourceByte];
                    partialSourceByte++;
                    partialTargetByte++;
                }
                BitCursor4 sourceCursor = new BitCursor4(source, sourceOffset + lastByte, 4);
                BitCursor4 targetCursor = new BitCursor4(target, targetOffset + targetStride - 1, 4);
                shift = 4;
                while (shift >= lastShift)
                {
                    targetCursor.SetValue(sourceCursor.GetValue());
                    shift -= 4;
                    sourceCursor.Advance();
                    targetCursor.Advance();
                }
                targetCursor.FillRemaining(0);
                sourceOffset += sourceStride;
                targetOffset += targetStride;
            }
            return;
        }
        // Unaligned start: nibbles are moved one by one from firstShift to target shift 4. With
        // firstShift 0, for example, a source low nibble becomes a target high nibble.
        for (shiftedRow = 0; shiftedRow < region.GetHeight(); shiftedRow++)
        {
            BitCursor4 shiftedSource = new BitCursor4(source, sourceOffset + firstByte, firstShift);
            BitCursor4 shiftedTarget = new BitCursor4(target, targetOffset, 4);
            column = 0;
            while (column < region.GetWidth())
            {
                shiftedTarget.SetValue(shiftedSource.GetValue());
                column++;
                shiftedSource.Advance();
                shiftedTarget.Advance();
            }
            shiftedTarget.FillRemaining(0);
            sourceOffset += sourceStride;
            targetOffset += targetStride;
        }
    }
    /// <summary>
    /// Copy the pixels of a region, 8, 16 or 32bpp. This is a general implementation.
    /// </summary>
    private static void CopyRowsBytes(byte[] source, int sourceOffset, byte[] target, int targetOffset, int sourceWidth, FilterDefaults region, int bytesPerPixel)
    {
        // Whole-byte pixels need no bit handling: every row is one contiguous run copied byte for
        // byte.
        int sourceByte, row, targetByte;
        // Strides here are exactly bytesPerPixel times the width, with no extra row padding.
        int sourceStride = bytesPerPixel * sourceWidth;
        int targetStride = bytesPerPixel * region.GetWidth();
        sourceOffset += region.GetY() * sourceStride;
        int firstByte = bytesPerPixel * region.GetX();
        // lastByte is inclusive. At 32bpp with X 2 and width 3, firstByte is 8 and lastByte is 4 *
        // 5 - 1 = 19, so 12 bytes per row fill a 12-byte target row.
        int lastByte = bytesPerPixel * (region.GetX() + region.GetWidth()) - 1;
        for (row = 0; row < region.GetHeight(); row++)
        {
            sourceByte = firstByte;
            targetByte = targetOffset;
            while (sourceByte <= lastByte)
            {
                target[targetByte] = source[sourceOffset + sourceByte];
                sourceByte++;
                targetByte++;
            }
            sourceOffset += sourceStride;
            targetOffset += targetStride;
        }
    }
    /// <summary>
    /// Copy 32bpp rows into the target, surrounded by zeroed padding
    /// on the top, left, right and bottom.
    /// </summary>
    public static void CopyPadded(byte[] source, int sourceOffset, byte[] target, int targetOffset, int width, int height, int top, int left, int right, int bottom)
    {
        // Target rows are left + width + right pixels of 4 bytes each. Source rows are read back
        // to back at 4 * width bytes apiece, with no separate source stride.
        int column, leftIndex, rightIndex, end, rowBytes, row;
        int paddedWidth = left + width + right;
        // The top border is zeroed in one run. With width 2, left 1, right 1 and top 1,
        // paddedWidth is 4 and the run is 16 bytes. Each later row is then 4 zero bytes, 8 copied
        // bytes and 4 zero bytes, again 16 in all.
        end = targetOffset + 4 * paddedWidth * top;
        for (; targetOffset < end; targetOffset++)
        {
            target[targetOffset] = 0;
        }
        int leftBytes = 4 * left;
        int rightBytes = 4 * right;
        rowBytes = 4 * width;
        for (row = 0; row < height; row++)
        {
            for (leftIndex = 0; leftIndex < leftBytes; leftIndex++)
            {
                target[targetOffset + leftIndex] = 0;
            }
            // targetOffset moves past each part as it is written, so after the row loop it points
            // just past the last data row, where the bottom border begins.
            targetOffset += leftBytes;
            for (column = 0; column < rowBytes; column++)
            {
                target[targetOffset + column] = source[sourceOffset + column];
            }
            sourceOffset += rowBytes;
            targetOffset += rowBytes;
            for (rightIndex = 0; rightIndex < rightBytes; rightIndex++)
            {
                target[targetOffset + rightIndex] = 0;
            }
            targetOffset += rightBytes;
        }
        // The target must hold 4 * paddedWidth * (top + height + bottom) bytes from the starting
        // targetOffset. A shorter array makes the array access throw IndexOutOfRangeException.
        end = targetOffset + 4 * paddedWidth * bottom;
        for (; targetOffset < end; targetOffset++)
        {
            target[targetOffset] = 0;
        }
    }
}
