/// <summary>
/// Resizes an interleaved 8-bit image with a given channel count from one packed buffer into
/// another, either by bilinear blending or by nearest-neighbour choice. Both methods map each
/// target pixel onto the source grid so that the first and last rows and columns line up. They then
/// read one, two or four neighbours depending on whether the mapped position falls on whole
/// coordinates. Target pixels are written in row order with no row padding, starting at
/// targetOffset.
/// </summary>
internal sealed class PixelScaler
{
    public PixelScaler()
    {
    }

    /// <summary>
    /// The scale is (sourceWidth-1)/(targetWidth-1), so 3 source columns scaled to 5 target columns
    /// gives 0.5, and target columns 0 to 4 map to 0, 0.5, 1, 1.5 and 2. A target size of 1 divides
    /// by 1 and maps to the first source column or row. Source rows are read as
    /// sourceWidth*channels bytes with no padding.
    /// </summary>
    public static void ScaleBilinear(int channels, byte[] source, int sourceOffset, int sourceWidth, int sourceHeight, byte[] target, int targetOffset, int targetWidth, int targetHeight)
    {
        int sourceIndex, channel, rowChannel, columnChannel, copyChannel, row, column;
        double fractionX, fractionY, sourceX;
        int x0, y0;
        bool exactX, exactY;

        double scaleX = (sourceWidth - 1) / (double)(targetWidth > 1 ? targetWidth - 1 : 1);
        double scaleY = (sourceHeight - 1) / (double)(targetHeight > 1 ? targetHeight - 1 : 1);

        for (row = 0; row < targetHeight; ++row)
        {
            for (column = 0; column < targetWidth; ++column)
            {
                sourceX = column * scaleX;
                double sourceY = row * scaleY;

                x0 = (int)sourceX;
                y0 = (int)sourceY;

                fractionX = sourceX - x0;
                fractionY = sourceY - y0;

                // This is the byte offset of the top-left neighbour: channels times the pixel's
                // index in a packed row-major buffer.
                sourceIndex = sourceOffset + channels * (sourceWidth * y0 + x0);

                exactX = (fractionX == 0);
                exactY = (fractionY == 0);

                // When both fractions are 0 the source pixel is copied as it is. In the example
                // above, column 4 maps to exactly 2, so this branch keeps the code from reading a
                // column 3 that does not exist.
                if (exactX && exactY)
                {
                    for (copyChannel = 0; copyChannel < channels; ++copyChannel)
                        target[targetOffset + copyChannel] = source[sourceIndex + copyChannel];
                }
                else
                {
                    if (exactY)
                    {
                        int rightIndex = sourceIndex + channels;

                        for (rowChannel = 0; rowChannel < channels; ++rowChannel)
                        {
                            byte left = source[sourceIndex + rowChannel], right = source[rightIndex + rowChannel];

                            // Adding 0.5 before the cast rounds to the nearest value; for example,
                            // left 10, right 20 and fraction 0.25 give 12.5 + 0.5 = 13.
                            target[targetOffset + rowChannel] = (byte)(left + (right - left) * fractionX + 0.5);
                        }
                    }
                    else if (exactX)
                    {
                        // The pixel below is one packed row, sourceWidth*channels bytes, further
                        // on.
                        int belowIndex = sourceIndex + channels * sourceWidth;

                        for (columnChannel = 0; columnChannel < channels; ++columnChannel)
                        {
                            byte upper = source[sourceIndex + columnChannel], lower = source[belowIndex + columnChannel];

                            target[targetOffset + columnChannel] = (byte)(upper + (lower - upper) * fractionY + 0.5);
                        }
                    }
                    else
                    {
                        int rightIndex = sourceIndex + channels;
                        int belowIndex = sourceIndex + channels * sourceWidth;
                        int belowRightIndex = belowIndex + channels;

                        for (channel = 0; channel < channels; ++channel)
                        {
                            byte topLeft = source[sourceIndex + channel], topRight = source[rightIndex + channel], bottomLeft = source[belowIndex + channel], bottomRight = source[belowRightIndex + channel];

                            // Blends along x on the upper and lower rows, then blends those two
                            // results along y, with the same +0.5 rounding.
                            double top = topLeft + (topRight - topLeft) * fractionX;
                            double bottom = bottomLeft + (bottomRight - bottomLeft) * fractionX;

                            target[targetOffset + channel] = (byte)(top + (bottom - top) * fractionY + 0.5);
                        }
                    }
                }

                // targetOffset moves one pixel per column and is never reset, so the target must
                // hold targetWidth*targetHeight*channels bytes from the starting offset.
                targetOffset += channels;
            }
        }
    }

    /// <summary>
    /// Uses the same mapping and neighbour reads as ScaleBilinear, but picks one neighbour instead
    /// of blending, so output bytes are always copies of source bytes.
    /// </summary>
    public static void ScaleNearest(int channels, byte[] source, int sourceOffset, int sourceWidth, int sourceHeight, byte[] target, int targetOffset, int targetWidth, int targetHeight)
    {
        int sourceIndex, channel, rowChannel, columnChannel, copyChannel, row, column;
        double fractionX, fractionY, sourceX;
        int x0, y0;
        bool exactX, exactY;

        double scaleX = (sourceWidth - 1) / (double)(targetWidth > 1 ? targetWidth - 1 : 1);
        double scaleY = (sourceHeight - 1) / (double)(targetHeight > 1 ? targetHeight - 1 : 1);

        for (row = 0; row < targetHeight; ++row)
        {
            for (column = 0; column < targetWidth; ++column)
            {
                sourceX = column * scaleX;
                double sourceY = row * scaleY;

                x0 = (int)sourceX;
                y0 = (int)sourceY;

                fractionX = sourceX - x0;
                fractionY = sourceY - y0;

                sourceIndex = sourceOffset + channels * (sourceWidth * y0 + x0);

                exactX = fractionX == 0;
                exactY = fractionY == 0;

                if (exactX && exactY)
                {
                    for (copyChannel = 0; copyChannel < channels; ++copyChannel)
                        target[targetOffset + copyChannel] = source[sourceIndex + copyChannel];
                }
                else
                {
                    if (exactY)
                    {
                        int rightIndex = sourceIndex + channels;
                        for (rowChannel = 0; rowChannel < channels; rowChannel++)
                        {
                            byte left = source[sourceIndex + rowChannel], right = source[rightIndex + rowChannel];

                            // A fraction below 0.5 keeps the left pixel, and 0.5 or above takes
                            // the right one. With the 0.5 scale above, target column 1 maps to 0.5
                            // and takes source column 1.
                            target[targetOffset + rowChannel] = fractionX < 0.5 ? left : right;
                        }
                    }
                    else if (exactX)
                    {
                        int belowIndex = sourceIndex + channels * sourceWidth;
                        for (columnChannel = 0; columnChannel < channels; columnChannel++)
                        {
                            byte upper = source[sourceIndex + columnChannel], lower = source[belowIndex + columnChannel];

                            target[targetOffset + columnChannel] = fractionY < 0.5 ? upper : lower;
                        }
                    }
                    else
                    {
                        int rightIndex = sourceIndex + channels;
                        int belowIndex = sourceIndex + channels * sourceWidth;
                        int belowRightIndex = belowIndex + channels;

                        for (channel = 0; channel < channels; ++channel)
                        {
                            byte topLeft = source[sourceIndex + channel], topRight = source[rightIndex + channel], bottomLeft = source[belowIndex + channel], bottomRight = source[belowRightIndex + channel];

                            // Each axis is chosen on its own: x selects within the upper and lower
                            // rows, then y selects between those two rows.
                            byte top = fractionX < 0.5 ? topLeft : topRight, bottom = fractionX < 0.5 ? bottomLeft : bottomRight;

                            target[targetOffset + channel] = fractionY < 0.5 ? top : bottom;
                        }
                    }
                }

                targetOffset += channels;
            }
        }
    }
}
