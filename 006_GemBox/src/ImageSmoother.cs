/// <summary>
/// Snaps pixels of a 32-bit image to coarser channel values wherever their neighbourhood is not
/// flat, over several passes of falling level. Smooth takes the pass count from
/// BitIndexer.avls(depth), runs the first pass from the strided source into the tightly packed
/// target, and then repeats passes in place on target. Each pass slides a three-row window through
/// a local scratch array, and it keeps flat pixels and the image border unchanged.
/// </summary>
internal static class ImageSmoother {
    public static void Smooth(int width, int height, int depth, System.Span<uint> source, System.Span<uint> target, int stride)
    {
        int row, level;
        uint[] scratch = new uint[width * 3];
        int passes = BitIndexer.avls(depth);
        // The && binds first, so copying happens when both sides are under 64 or when there are
        // fewer than 3 rows. For example, 40x40 and 100x2 are copied while 40x100 is smoothed. The
        // row guard matters because SmoothPass preloads row 1.
        if (width < 64 && height < 64 || height < 3)
        {
            for (row = 0; row < height; row++)
            {
                source.Slice(row * stride, width).CopyTo(target.Slice(row * width, width));
            }

            return;
        }

        SmoothPass(width, height, source, stride, passes, scratch, target);
        // Later passes read and write target with stride width, at levels passes-1 down to 1.
        for (level = passes - 1; level != 0; level--)
        {
            SmoothPass(width, height, target, width, level, scratch, target);
        }
    }

    private static void SmoothPass(int width, int height, System.Span<uint> source, int stride, int level, System.Span<uint> scratch, System.Span<uint> target)
    {
        int x, targetOffset, sourceOffset, y;
        System.Span<uint> next, current, previous, row;
        // A neighbour counts as close only when every channel differs by less than this. Level 3
        // gives 8, so a difference of 7 passes and 8 fails.
        int threshold = 1 << level;
        previous = scratch;
        current = scratch.Slice(width, width);
        next = scratch.Slice(width * 2, width);
        row = source.Slice(0, width);
        // The window holds copies of the input rows, so in-place passes compare against unmodified
        // neighbours even after the target rows above have been rewritten.
        row.CopyTo(current);
        row = source.Slice(stride, width);
        row.CopyTo(next);
        sourceOffset = 0;
        targetOffset = 0;
        for (y = 0; y < height; y++)
        {
            // The first and last rows are copied unchanged; the last row also has no row below it
            // to load.
            if (y == 0 || y == height - 1)
            {
                row = source.Slice(sourceOffset, width);
                row.CopyTo(target.Slice(targetOffset, width));
            }
            else
            {
                row = source.Slice(sourceOffset + stride, width);
                row.CopyTo(next);
                target[targetOffset] = source[sourceOffset];
                target[targetOffset + width - 1] = source[sourceOffset + width - 1];
                for (x = 1; x < width - 1; x++)
                {
                    if (IsFlat(previous, current, next, x, threshold))
                    {
                        target[targetOffset + x] = current[x];
                    }
                    else
                    {
                        target[targetOffset + x] = Quantize(current[x], level);
                    }
                }
            }

            System.Span<uint> swap = previous;
            previous = current;
            current = next;
            next = swap;
            sourceOffset += stride;
            targetOffset += width;
        }
    }

    private static uint Quantize(uint pixel, int level)
    {
        return QuantizeChannel(pixel >> 24, level) << 24 | QuantizeChannel((pixel >> 16) & 255, level) << 16 | QuantizeChannel((pixel >> 8) & 255, level) << 8 | QuantizeChannel(pixel & 255, level);
    }

    private static uint QuantizeChannel(uint channel, int level)
    {
        uint mask = ((uint)1u << level) - 1;
        // Adding half a step plus the parity of the quotient rounds ties to an even multiple. At
        // level 2 this maps 6 to 8, 10 to 8 and 5 to 4. Results past 255, such as 254 at level 2,
        // clamp to 255.
        uint rounded = channel + (mask >> 1) + ((channel >> level) & 1u);
        if (rounded > 255u)
        {
            return 255u;
        }

        return rounded & ~mask;
    }

    private static bool IsFlat(System.Span<uint> previous, System.Span<uint> current, System.Span<uint> next, int x, int threshold)
    {
        return IsClose(current[x], current[x - 1], threshold) && IsClose(current[x], current[x + 1], threshold) && IsClose(current[x], previous[x], threshold) && IsClose(current[x], next[x], threshold);
    }

    private static bool IsClose(uint first, uint second, int threshold)
    {
        for (int channel = 0; channel < 4; channel++)
        {
            int difference = (int)(((first >>> (channel * 8)) & 255) - ((second >>> (channel * 8)) & 255));
            if (difference >= threshold || difference <= -threshold)
            {
                return false;
            }
        }

        return true;
    }
}
