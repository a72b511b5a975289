/// <summary>
/// Chooses per-tile transforms for a tiled lossless image encoder and stores one code per tile in
/// image. EncodeTileGrid tries all 14 predictor modes on each tile in row-major order and scores
/// the residual histograms against histograms accumulated from earlier tiles' winners. It packs the
/// winner into image, then calls ApplyPredictors. CollectHistograms runs a similar search for color
/// multipliers, transforms each tile's pixels in place right after choosing, and feeds red and blue
/// counts forward. Both searches reward matching the left and above tiles and score against running
/// totals, so tile order affects the result.
/// </summary>
internal static class TileEncoder {
    /// <summary>
    /// Eight (green, blue) moves for the multiplier search, four along one axis and four diagonal,
    /// each scaled by the current step.
    /// </summary>
    private static readonly sbyte[][] SearchDirections = new sbyte[][]{new sbyte[]{0, -1}, new sbyte[]{0, 1}, new sbyte[]{-1, 0}, new sbyte[]{1, 0}, new sbyte[]{-1, -1}, new sbyte[]{-1, 1}, new sbyte[]{1, -1}, new sbyte[]{1, 1}};
    private static System.ReadOnlySpan<sbyte> GetSearchSteps() {
        // Step size for each iteration of OptimizeGreenAndBlue. The seven entries match its
        // largest iteration count of 7.
        return (System.ReadOnlySpan<sbyte>)new sbyte[]{16, 16, 8, 4, 2, 2, 2};
    }
    public static void EncodeTileGrid(int width, int height, int bits, System.Span<uint> pixels, System.Span<uint> rowBuffer, System.Span<uint> image, int[][] currentHistograms, int[][] bestHistograms, bool nearLossless, int nearLosslessQuality, ColorProfile2 profile, bool usedSubtractGreen, bool lowEffort) {
        int tileY, tileX, index, i;
        int tilesX = BitIndexer.SubSampleSize(width, bits);
        int tilesY = BitIndexer.SubSampleSize(height, bits);
        // Largest quantization step for near-lossless mode. A result of 1 << 0 = 1 turns off the
        // max-difference work through the maxQuantization > 1 test in FindBestPredictor.
        int maxQuantization = 1 << BitIndexer.GetNearLosslessBits(nearLosslessQuality);
        int[][] accumulated;
        // Eight-element scratch buffer on the stack, reused by every PredictRow call.
        System.Span<short> workBuffer = (System.Span<short>)stackalloc short[8];
        // Running per-channel totals (alpha, red, green, blue, in AddToHistograms order) of the
        // chosen modes' residuals. They start at zero, and each tile's candidates are costed
        // against them.
        accumulated = new int[4][];
        for (index = 0; index < 4; index++) {
            accumulated[index] = new int[256];
        }
        if (lowEffort) {
            // Low effort skips the search: 4278192896 equals 4278190080 | 11 << 8, so every tile
            // gets mode 11 in the same packing as the search path.
            for (i = 0; i < tilesX * tilesY; i++) {
                image[i] = 4278192896u;
            }
        } else {
            for (tileY = 0; tileY < tilesY; tileY++) {
                for (tileX = 0; tileX < tilesX; tileX++) {
                    int mode = FindBestPredictor(width, height, tileX, tileY, bits, accumulated, rowBuffer, pixels, currentHistograms, bestHistograms, maxQuantization, profile, usedSubtractGreen, nearLossless, image, workBuffer);
                    // Forces the top byte to 255 and puts the mode in bits 8-15, so mode 5 gives
                    // 4278190080 | 1280. FindBestPredictor reads neighbors back with >>> 8 & 255,
                    // so both places must use the same layout.
                    image[tileY * tilesX + tileX] = (uint)(4278190080L | mode << 8);
                }
            }
        }
        // Runs once, after every tile has a mode, on the finished image.
        ApplyPredictors(width, height, bits, image, rowBuffer, pixels, maxQuantization, profile, usedSubtractGreen, nearLossless, lowEffort);
    }
    /// <summary>
    /// Picks color multipliers tile by tile in row-major order. The previous tile's choice serves
    /// as the left neighbor, even across row ends, because previous is never reset. The tile above
    /// is read back from image. After each choice the tile is transformed in place, and its red and
    /// blue bytes are added to the histograms that later tiles are costed against.
    /// </summary>
    public static void CollectHistograms(int width, int height, int bits, int quality, System.Span<uint> pixels, System.Span<uint> image, System.Span<int> scratch) {
        int pixelIndex, tileY, tileX;
        int tileSize = 1 << bits;
        uint pixel;
        int tileXStart, y;
        int tilesX = BitIndexer.SubSampleSize(width, bits);
        RgbColor2 previous;
        int tileYStart;
        int[] redHistogram, blueHistogram;
        int offset;
        int tilesY = BitIndexer.SubSampleSize(height, bits);
        redHistogram = new int[256];
        blueHistogram = new int[256];
        previous = default(RgbColor2);
        int tileXEnd, tileYEnd, rowEnd;
        RgbColor2 above;
        above = default(RgbColor2);
        for (tileY = 0; tileY < tilesY; tileY++) {
            for (tileX = 0; tileX < tilesX; tileX++) {
                tileXStart = tileX * tileSize;
                tileYStart = tileY * tileSize;
                tileXEnd = Min(tileXStart + tileSize, width);
                tileYEnd = Min(tileYStart + tileSize, height);
                offset = tileY * tilesX + tileX;
                // On the first tile row, above stays all-zero. Later rows overwrite it from the
                // stored code of the tile directly above.
                if (tileY != 0) {
                    BitIndexer.CodeToMultipliers(image[offset - tilesX], ref above);
                }
                previous = FindBestMultipliers(tileX, tileY, bits, previous, above, quality, width, height, redHistogram, blueHistogram, pixels, scratch);
                // Stored right away so that the next tile row can read it as its above neighbor.
                image[offset] = ToMultipliersCode(previous);
                // Applied before counting, so the histograms see transformed pixels.
                ApplyTransform(width, height, tileXStart, tileYStart, tileSize, previous, pixels);
                for (y = tileYStart; y < tileYEnd; y++) {
                    pixelIndex = y * width + tileXStart;
                    // Walks the tile's columns of row y through the flat index, so at the left
                    // image edge pixelIndex - 1 and - 2 reach into the previous row.
                    for (rowEnd = pixelIndex + tileXEnd - tileXStart; pixelIndex < rowEnd; pixelIndex++) {
                        pixel = pixels[pixelIndex];
                        // Skips a pixel that equals both of the two pixels before it. The
                        // pixelIndex < 2 test avoids reading before index 0.
                        if (pixelIndex < 2 || pixel != pixels[pixelIndex - 2] || pixel != pixels[pixelIndex - 1]) {
                            // Also skips a pixel when it and its two predecessors all equal the
                            // three pixels one row up. The pixelIndex < width + 2 test keeps those
                            // reads in range, and only the remaining pixels are counted.
                            if (pixelIndex < width + 2 || pixels[pixelIndex - 2] != pixels[pixelIndex - width - 2] || pixels[pixelIndex - 1] != pixels[pixelIndex - width - 1] || pixel != pixels[pixelIndex - width]) {
                                // Red is bits 16-23 and blue is bits 0-7.
                                redHistogram[(int)pixel >>> 16 & 255]++;
                                blueHistogram[(int)pixel & 255]++;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Tries modes 0 to 13 on one tile, predicting each row from copies of the pixels held in
    /// rowBuffer, and returns the mode with the lowest PredictionCost after neighbor bonuses. The
    /// winner's histograms are added into accumulated, which changes the caller's arrays.
    /// </summary>
    private static int FindBestPredictor(int width, int height, int tileX, int tileY, int bits, int[][] accumulated, System.Span<uint> rowBuffer, System.Span<uint> pixels, int[][] currentHistograms, int[][] bestHistograms, int maxQuantization, ColorProfile2 profile, bool usedSubtractGreen, bool nearLossless, System.Span<uint> image, System.Span<short> workBuffer) {
        int mode;
        int startX = tileX << bits;
        int tileWidth;
        float cost;
        int contextStartX, index, row, channel, symbol;
        int startY = tileY << bits;
        int tileSize = 1 << bits;
        int hasLeft, rowInTile, column, histogramIndex;
        System.Span<uint> upperRow, currentRow;
        int tilesPerRow;
        float bestCost;
        int bestMode;
        uint[] residuals;
        System.Span<int> histogramSpan;
        int rowStart;
        // Clips edge tiles. For example, width 100, bits 4 and tileX 6 give startX 96, tileWidth
        // 4, hasLeft 1, contextStartX 95 and contextWidth 5. The extra right column is counted
        // only when the tile stops short of the image edge.
        int tileHeight = Min(tileSize, height - startY);
        tileWidth = Min(tileSize, width - startX);
        hasLeft = startX > 0 ? 1 : 0;
        contextStartX = startX - hasLeft;
        int contextWidth = tileWidth + hasLeft + (tileWidth < width - startX ? 1 : 0);
        tilesPerRow = BitIndexer.SubSampleSize(width, bits);
        // Neighbor modes come from bits 8-15 of image. The value 255 marks a missing neighbor and
        // never equals a tried mode, so no bonus applies.
        int leftMode = tileX > 0 ? (int)image[tileY * tilesPerRow + tileX - 1] >>> 8 & 255 : 255;
        int aboveMode = tileY > 0 ? (int)image[(tileY - 1) * tilesPerRow + tileX] >>> 8 & 255 : 255;
        // rowBuffer holds two rows of width + 1 pixels followed by a byte area for per-column max
        // differences. The rows are indexed by image column, so the left context lands at
        // contextStartX.
        upperRow = rowBuffer;
        currentRow = upperRow.Slice(width + 1);
        System.Span<byte> maxDiffs = System.Runtime.InteropServices.MemoryMarshal.Cast<uint, byte>(currentRow.Slice(width + 1));
        // Any real cost beats this start value, so mode 0 is always recorded first.
        bestCost = 1e+30f;
        bestMode = 0;
        // Room for 64 residuals, enough for tiles up to 1 << 6 wide.
        residuals = new uint[64];
        // Both histogram sets start empty for this tile.
        for (index = 0; index < 4; index++) {
            histogramSpan = System.MemoryExtensions.AsSpan<int>(currentHistograms[index]);
            histogramSpan.Clear();
            histogramSpan = System.MemoryExtensions.AsSpan<int>(bestHistograms[index]);
            histogramSpan.Clear();
        }
        for (mode = 0; mode < 14; mode++) {
            System.Span<uint> upperTarget, currentTarget;
            // Copies the row above the tile into currentRow, which the swap below turns into
            // upperRow for the first tile row. On the top tile row nothing is copied.
            if (startY > 0) {
                System.Span<uint> sourceAbove = pixels.Slice((startY - 1) * width + contextStartX, tileWidth + hasLeft + 1);
                upperTarget = currentRow.Slice(contextStartX);
                sourceAbove.CopyTo(upperTarget);
            }
            for (rowInTile = 0; rowInTile < tileHeight; rowInTile++) {
                row = startY + rowInTile;
                // Swapping spans instead of copying keeps the previous row available as upperRow.
                System.Span<uint> swap = upperRow;
                upperRow = currentRow;
                currentRow = swap;
                rowStart = row * width + contextStartX;
                // Copies the row plus its left context, with one extra pixel on the right except
                // on the image's last row.
                System.Span<uint> sourceRow = pixels.Slice(rowStart, tileWidth + hasLeft + (row + 1 < height ? 1 : 0));
                currentTarget = currentRow.Slice(contextStartX);
                sourceRow.CopyTo(currentTarget);
                // Max differences are needed only when quantizing, and only for rows that have a
                // row both above and below, since ComputeMaxDiffs reads both.
                if (nearLossless && maxQuantization > 1 && row >= 1 && row + 1 < height) {
                    ComputeMaxDiffs(contextWidth, width, pixels, rowStart, maxDiffs.Slice(contextStartX), usedSubtractGreen);
                }
                PredictRow(width, height, upperRow, currentRow, maxDiffs, mode, startX, startX + tileWidth, row, maxQuantization, profile, usedSubtractGreen, nearLossless, (System.Span<uint>)residuals, workBuffer);
                // Counts only the tile's own columns, not the context pixels.
                for (column = 0; column < tileWidth; column++) {
                    AddToHistograms(currentHistograms, residuals[column]);
                }
            }
            cost = PredictionCost(accumulated, currentHistograms);
            // Matching the left or above tile's mode lowers the cost by 15 each, so a mode costing
            // 100 that matches both scores 70.
            if (mode == leftMode) {
                cost -= 15f;
            }
            if (mode == aboveMode) {
                cost -= 15f;
            }
            if (cost < bestCost) {
                // Swaps the arrays rather than copying them. The former best arrays become current
                // and are cleared below.
                int[][] swapHistograms = currentHistograms;
                currentHistograms = bestHistograms;
                bestHistograms = swapHistograms;
                bestCost = cost;
                bestMode = mode;
            }
            for (histogramIndex = 0; histogramIndex < 4; histogramIndex++) {
                histogramSpan = System.MemoryExtensions.AsSpan<int>(currentHistograms[histogramIndex]);
                histogramSpan.Clear();
            }
        }
        // Adds the winner's counts to the running totals used by the tiles after this one.
        for (channel = 0; channel < 4; channel++) {
            for (symbol = 0; symbol < 256; symbol++) {
                accumulated[channel][symbol] += bestHistograms[channel][symbol];
            }
        }
        return bestMode;
    }
    /// <summary>
    /// Residual of value against predicted, with channels rounded to multiples of a step below
    /// limit. At limit 2 or less the plain per-channel difference is returned. Otherwise the step
    /// starts at maxQuantization and halves until it is under limit, so 8 with limit 5 becomes 4.
    /// </summary>
    private static uint QuantizedResidual(uint value, uint predicted, int maxQuantization, int limit, bool usedSubtractGreen) {
        byte newGreen = 0;
        byte greenDiff = 0;
        if (limit <= 2) {
            return BitIndexer.SubPixels(value, predicted);
        }
        byte alpha;
        int quantization = maxQuantization;
        for (; quantization >= limit; quantization >>= 1) {
        }
        byte green, red, blue;
        uint alphaValue = value >> 24;
        bool keepAlpha;
        // Alpha stays exact when it is 0 or 255, so fully transparent and fully opaque pixels keep
        // their alpha.
        if (alphaValue == 0u || alphaValue == 255u) {
            keepAlpha = true;
        } else {
            keepAlpha = false;
        }
        if (keepAlpha) {
            alpha = SubtractBytes((byte)(value >> 24), (byte)(predicted >> 24));
        } else {
            alpha = QuantizeChannel((byte)(value >> 24), (byte)(predicted >> 24), 255, quantization);
        }
        green = QuantizeChannel((byte)(value >> 8), (byte)(predicted >> 8), 255, quantization);
        // With subtract-green, the reconstructed green (predicted plus quantized residual) can
        // differ from the real green. That difference is removed from red and blue first, and
        // their boundary becomes 255 - newGreen.
        if (usedSubtractGreen) {
            newGreen = (byte)((predicted >> 8) + green);
            greenDiff = SubtractBytes(newGreen, (byte)(value >> 8));
        }
        red = QuantizeChannel(SubtractBytes((byte)(value >> 16), greenDiff), (byte)(predicted >> 16), (byte)(255 - newGreen), quantization);
        blue = QuantizeChannel(SubtractBytes((byte)value, greenDiff), (byte)predicted, (byte)(255 - newGreen), quantization);
        // Packs the channels back in alpha, red, green, blue byte order.
        return (uint)alpha << 24 | (uint)red << 16 | (uint)green << 8 | blue;
    }
    /// <summary>
    /// Rounds the residual (value - predicted, mod 256) to the nearer multiple of quantization,
    /// lower or upper. bias is 1 when value is nearer the boundary than predicted is (mod 256), and
    /// it sends an exact tie to lower. If the chosen side would cross the boundary's residual, the
    /// midpoint lower + quantization / 2 is returned instead. For example, value 100, predicted 90,
    /// boundary 255 and quantization 4 give residual 10, lower 8, upper 12 and bias 1. Since 2 &lt;
    /// 3, lower is chosen, and 10 is not above 165, so the result is 8.
    /// </summary>
    private static byte QuantizeChannel(byte value, byte predicted, byte boundary, int quantization) {
        int residual = value - predicted & 255;
        int boundaryResidual = boundary - predicted & 255;
        int lower = residual & ~(quantization - 1);
        int upper = lower + quantization;
        int bias = (boundary - value & 255) < boundaryResidual ? 1 : 0;
        if (residual - lower < upper - residual + bias) {
            if (residual > boundaryResidual && lower <= boundaryResidual) {
                return (byte)(lower + (quantization >> 1));
            }
            return (byte)lower;
        }
        if (residual <= boundaryResidual && upper > boundaryResidual) {
            return (byte)(lower + (quantization >> 1));
        }
        return (byte)upper;
    }
    /// <summary>
    /// For each interior column 1 to count - 2, stores the largest per-channel absolute difference
    /// between a pixel and its four neighbors. It slides left, current and right along the row and
    /// reads the rows at offset - stride and + stride, so rows above and below must exist, as
    /// FindBestPredictor checks. Columns 0 and count - 1 are untouched, and nothing is written when
    /// count is 2 or less.
    /// </summary>
    private static void ComputeMaxDiffs(int count, int stride, System.Span<uint> pixels, int offset, System.Span<byte> maxDiffs, bool usedSubtractGreen) {
        if (count <= 2) {
            return;
        }
        uint current = pixels[offset];
        uint right = pixels[offset + 1];
        // Green is added back into red and blue before comparing, so the differences are measured
        // on the restored channel values.
        if (usedSubtractGreen) {
            current = AddGreenToRedBlue(current);
            right = AddGreenToRedBlue(right);
        }
        for (int i = 1; i < count - 1; i++) {
            uint up = pixels[offset - stride + i];
            uint down = pixels[offset + stride + i];
            uint left = current;
            current = right;
            right = pixels[offset + i + 1];
            if (usedSubtractGreen) {
                up = AddGreenToRedBlue(up);
                down = AddGreenToRedBlue(down);
                right = AddGreenToRedBlue(right);
            }
            // The maximum is at most 255, so it fits in a byte.
            maxDiffs[i] = (byte)MaxNeighborDiff(current, up, down, left, right);
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int MaxChannelDiff(uint first, uint second) {
        int alphaDiff = System.Math.Abs(((int)first >>> 24) - ((int)second >>> 24));
        int redDiff = System.Math.Abs(((int)first >>> 16 & 255) - ((int)second >>> 16 & 255));
        int greenDiff = System.Math.Abs(((int)first >>> 8 & 255) - ((int)second >>> 8 & 255));
        int blueDiff = System.Math.Abs(((int)first & 255) - ((int)second & 255));
        return Max(Max(alphaDiff, redDiff), Max(greenDiff, blueDiff));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int MaxNeighborDiff(uint center, uint up, uint down, uint left, uint right) {
        int upDiff = MaxChannelDiff(center, up);
        int downDiff = MaxChannelDiff(center, down);
        int leftDiff = MaxChannelDiff(center, left);
        int rightDiff = MaxChannelDiff(center, right);
        return Max(Max(upDiff, downDiff), Max(leftDiff, rightDiff));
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static void AddToHistograms(int[][] histograms, uint pixel) {
        // Index 0 is alpha (the top byte), then red, green and blue. Each array needs 256 entries.
        histograms[0][(int)pixel >>> 24]++;
        histograms[1][(int)pixel >>> 16 & 255]++;
        histograms[2][(int)pixel >>> 8 & 255]++;
        histograms[3][(int)pixel & 255]++;
    }
    /// <summary>
    /// Adds green to red and blue, each wrapping modulo 256. The mask 16711935 (0x00FF00FF) keeps
    /// only the red and blue bytes, which drops carries, and 4278255360 (0xFF00FF00) keeps alpha
    /// and green. Green 16 with red 248 gives red 8.
    /// </summary>
    private static uint AddGreenToRedBlue(uint argb) {
        uint green = argb >> 8 & 255u;
        uint redBlue = argb & 16711935u;
        redBlue += green << 16 | green;
        redBlue &= 16711935u;
        return argb & 4278255360u | redBlue;
    }
    private static void ApplyTransform(int width, int height, int startX, int startY, int tileSize, RgbColor2 multipliers, System.Span<uint> pixels) {
        // Transforms one clipped tile in place, row by row.
        int tileWidth = Min(tileSize, width - startX);
        int rows = Min(tileSize, height - startY);
        pixels = pixels.Slice(startY * width + startX);
        while (rows-- > 0) {
            BitIndexer.TransformColor(multipliers, pixels, tileWidth);
            // Stops the slice from running past the buffer after the last row.
            if (pixels.Length > width) {
                pixels = pixels.Slice(width);
            }
        }
    }
    /// <summary>
    /// Chooses the red multiplier first, then green and blue, writing all of them into best.
    /// previousX and previousY are the left and above tiles' choices, used only for bonuses.
    /// </summary>
    private static RgbColor2 FindBestMultipliers(int tileX, int tileY, int bits, RgbColor2 previousX, RgbColor2 previousY, int quality, int width, int height, int[] redHistogram, int[] blueHistogram, System.Span<uint> pixels, System.Span<int> scratch) {
        int tileSize = 1 << bits;
        int startY = tileY * tileSize;
        int startX = tileX * tileSize;
        int tileWidth, tileHeight;
        int endX = Min(startX + tileSize, width);
        int endY = Min(startY + tileSize, height);
        tileWidth = endX - startX;
        tileHeight = endY - startY;
        System.Span<uint> tilePixels = pixels.Slice(startY * width + startX);
        RgbColor2 best;
        best = default(RgbColor2);
        OptimizeRed(tilePixels, width, scratch, tileWidth, tileHeight, previousX, previousY, quality, redHistogram, ref best);
        OptimizeGreenAndBlue(tilePixels, width, scratch, tileWidth, tileHeight, previousX, previousY, quality, blueHistogram, ref best);
        return best;
    }
    private static void OptimizeRed(System.Span<uint> pixels, int stride, System.Span<int> scratch, int tileWidth, int tileHeight, RgbColor2 previousX, RgbColor2 previousY, int quality, int[] accumulated, ref RgbColor2 best) {
        int bestValue, iteration, offset, step;
        double bestCost;
        int candidate;
        double cost;
        // Quality 0 gives 4 iterations and quality 100 gives 4 + (700 >> 8) = 6, with steps 32,
        // 16, 8, 4, 2 and 1.
        int iterations = 4 + (7 * quality >> 8);
        bestValue = 0;
        bestCost = RedCost(pixels, stride, scratch, tileWidth, tileHeight, previousX, previousY, bestValue, accumulated);
        for (iteration = 0; iteration < iterations; iteration++) {
            step = 32 >> iteration;
            // Tries bestValue - step and bestValue + step and keeps any improvement. Candidates
            // can leave 0 to 255 and are cut to a byte at the end, so -32 is stored as 224.
            for (offset = -step; offset <= step; offset += 2 * step) {
                candidate = offset + bestValue;
                cost = RedCost(pixels, stride, scratch, tileWidth, tileHeight, previousX, previousY, candidate, accumulated);
                if (cost < bestCost) {
                    bestCost = cost;
                    bestValue = candidate;
                }
            }
        }
        best.Red = (byte)bestValue;
    }
    private static void OptimizeGreenAndBlue(System.Span<uint> pixels, int stride, System.Span<int> scratch, int tileWidth, int tileHeight, RgbColor2 previousX, RgbColor2 previousY, int quality, int[] accumulated, ref RgbColor2 best) {
        int greenValue, blueValue, iteration, direction, step;
        double bestCost;
        int candidateGreen, candidateBlue;
        double cost;
        // One iteration below quality 25, seven above 50, and four otherwise, each indexing
        // GetSearchSteps.
        int iterations = quality < 25 ? 1 : quality > 50 ? 7 : 4;
        greenValue = 0;
        blueValue = 0;
        bestCost = GreenBlueCost(pixels, stride, scratch, tileWidth, tileHeight, previousX, previousY, greenValue, blueValue, accumulated);
        for (iteration = 0; iteration < iterations; iteration++) {
            step = GetSearchSteps()[iteration];
            for (direction = 0; direction < 8; direction++) {
                candidateGreen = SearchDirections[direction][0] * step + greenValue;
                candidateBlue = SearchDirections[direction][1] * step + blueValue;
                cost = GreenBlueCost(pixels, stride, scratch, tileWidth, tileHeight, previousX, previousY, candidateGreen, candidateBlue, accumulated);
                if (cost < bestCost) {
                    bestCost = cost;
                    greenValue = candidateGreen;
                    blueValue = candidateBlue;
                }
                if (quality < 25 && iteration == 4) {
                    break;
                }
            }
            // Stops early once the step has reached 2 while the search is still at (0, 0).
            if (step == 2 && greenValue == 0 && blueValue == 0) {
                break;
            }
        }
        best.Green = (byte)greenValue;
        best.Blue = (byte)blueValue;
    }
    private static double RedCost(System.Span<uint> pixels, int stride, System.Span<int> scratch, int tileWidth, int tileHeight, RgbColor2 previousX, RgbColor2 previousY, int value, int[] accumulated) {
        System.Span<int> histogram = scratch.Slice(0, 256);
        histogram.Clear();
        HistogramCounter.CountSimpleHistogram(pixels, stride, tileWidth, tileHeight, value, histogram);
        double cost = CombinedCost(accumulated, histogram);
        // Each match with the left tile, the above tile, or zero lowers the cost by 3, which
        // favors repeated and zero multipliers.
        if ((byte)value == previousX.Red) {
            cost -= 3d;
        }
        if ((byte)value == previousY.Red) {
            cost -= 3d;
        }
        if (value == 0) {
            cost -= 3d;
        }
        return cost;
    }
    private static double GreenBlueCost(System.Span<uint> pixels, int stride, System.Span<int> scratch, int tileWidth, int tileHeight, RgbColor2 previousX, RgbColor2 previousY, int greenValue, int blueValue, int[] accumulated) {
        System.Span<int> histogram = scratch.Slice(0, 256);
        histogram.Clear();
        HistogramCounter.CountHistogram(pixels, stride, tileWidth, tileHeight, greenValue, blueValue, histogram);
        double cost = CombinedCost(accumulated, histogram);
        // Applies the same 3-point bonuses separately to green and blue, up to 18 in total.
        if ((byte)greenValue == previousX.Green) {
            cost -= 3d;
        }
        if ((byte)greenValue == previousY.Green) {
            cost -= 3d;
        }
        if ((byte)blueValue == previousX.Blue) {
            cost -= 3d;
        }
        if ((byte)blueValue == previousY.Blue) {
            cost -= 3d;
        }
        if (greenValue == 0) {
            cost -= 3d;
        }
        if (blueValue == 0) {
            cost -= 3d;
        }
        return cost;
    }
    /// <summary>
    /// For each channel, adds the small-residual reward to the entropy cost against the running
    /// totals. Lower is better.
    /// </summary>
    private static float PredictionCost(int[][] accumulated, int[][] histograms) {
        double cost = 0d;
        for (int channel = 0; channel < 4; channel++) {
            cost += SmallValueBias((System.Span<int>)histograms[channel], 1, 0.94);
            cost += BitIndexer.EntropyCost((System.Span<int>)histograms[channel], (System.Span<int>)accumulated[channel]);
        }
        return (float)cost;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static double CombinedCost(int[] accumulated, System.Span<int> histogram) {
        return BitIndexer.EntropyCost(histogram, (System.Span<int>)accumulated) + SmallValueBias(histogram, 3, 2.4);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static float SmallValueBias(System.Span<int> histogram, int centerWeight, double weight) {
        int count = 16;
        double decay = 0.6;
        double sum = centerWeight * histogram[0];
        for (int i = 1; i < count; i++) {
            sum += weight * (histogram[i] + histogram[256 - i]);
            weight *= decay;
        }
        return (float)(-0.1 * sum);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static byte SubtractBytes(byte first, byte second) {
        return (byte)(first - second);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static uint ToMultipliersCode(RgbColor2 color) {
        // Top byte 255, blue in bits 16-23, green in bits 8-15 and red in bits 0-7.
        return 4278190080u | (uint)color.Blue << 16 | (uint)color.Green << 8 | color.Red;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int Min(int first, int second) {
        if (first <= second) {
            return first;
        }
        return second;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static int Max(int first, int second) {
        if (first >= second) {
            return first;
        }
        return second;
    }
}
