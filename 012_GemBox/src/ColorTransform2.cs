/*
 * Wraps a channel source and, tile by tile, can turn its first three channels from a luma/chroma
 * form back into component values. ConfigureMode must run for each tile to choose the mode: 0
 * passes everything through, 1 applies an integer inverse, 2 a floating-point inverse. In modes 1
 * and 2 the first request for any of channels 0 to 2 reads all three source channels and computes
 * all three outputs at once; the buffers and the geometry in cachedGrid then serve the other two
 * channels. Channels 3 and up pass through in integer mode and are truncated from float in float
 * mode.
 */
using System;

internal sealed class ColorTransform2 : SourceAdapterBase, ChannelLayout, IRasterSource
{
    private static readonly string[][] nameTable;

    private ChannelLayout source;

    private LayoutTableBase transformTable;

    private FilterTable filterTable;

    /// <summary>
    /// Output arrays for channels 0 to 2; a slot is set to null once its array is handed to a
    /// caller, so the next request for that channel recomputes all three.
    /// </summary>
    private int[][] buffers = new int[3][];

    /// <summary>
    /// Chosen by ConfigureMode: 0 no transform, 1 integer inverse, 2 floating-point inverse.
    /// </summary>
    private int mode;

    /// <summary>
    /// Reusable request blocks for the source channels, replaced when their data type does not
    /// match the mode (3 for integer, 4 for float).
    /// </summary>
    private ImageInfo block0;

    private ImageInfo block1;

    private ImageInfo block2;

    /// <summary>
    /// Geometry of the last computed area; it decides whether a later request lies inside the
    /// cached buffers.
    /// </summary>
    private IntGrid cachedGrid = new IntGrid();

    private int[] channelIndices;

    /// <summary>
    /// When set, every request goes straight to the source whatever the mode.
    /// </summary>
    private bool disabled;

    public ColorTransform2(ChannelLayout source, DecodeContext context, int[] channelIndices, OptionMap options) : base(source)
    {
        transformTable = context.TransformTable;
        filterTable = context.FilterTable;
        this.source = source;
        this.channelIndices = channelIndices;
        disabled = !options.IsSet(StringResources.GetString(1104288831));
    }

    public static string[][] GetNameTable() => nameTable;

    public bool IsActive()
    {
        return mode switch
        {
            0 or 1 => true,
            2 => false,
            _ => throw new ArgumentException(StringResources.GetString(1104382745)),
        };
    }

    public override string ToString()
    {
        return mode switch
        {
            1 => StringResources.GetString(1104381323),
            2 => StringResources.GetString(1104381349),
            0 => StringResources.GetString(1104382197),
            _ => throw new ArgumentException(StringResources.GetString(1104382745)),
        };
    }

    public int MapIndex(int index) => source.MapIndex(index);

    /// <summary>
    /// Derives the bit depths of the three transformed channels from the input depths: kind 0
    /// copies them, kind 1 uses integer sums and kind 2 uses weighted sums, while channels past the
    /// third are copied unchanged. For depths 8, 8, 8 with kind 1 the first Log2 argument is 256 +
    /// 512 + 256 - 1 = 1023.
    /// </summary>
    public static int[] ComputeColorCoefficients(int[] depths, int kind, int[] result)
    {
        // Fewer than three depths are only allowed with kind 0; with a null result a new array the
        // length of depths is made, and any other kind leaves it untouched.
        if (depths.Length < 3 && kind != 0)
        {
            throw new ArgumentException();
        }

        if (result == null)
        {
            result = new int[depths.Length];
        }

        switch (kind)
        {
            case 0:
                global::System.Array.Copy(depths, 0, result, 0, depths.Length);
                break;
            case 1:
                {
                    if (depths.Length > 3)
                    {
                        global::System.Array.Copy(depths, 3, result, 3, depths.Length - 3);
                    }

                    result[0] = BitMath.Log2((1 << depths[0]) + (2 << depths[1]) + (1 << depths[2]) - 1) - 2 + 1;
                    result[1] = BitMath.Log2((1 << depths[2]) + (1 << depths[1]) - 1) + 1;
                    result[2] = BitMath.Log2((1 << depths[0]) + (1 << depths[1]) - 1) + 1;
                    break;
                }
            case 2:
                {
                    if (depths.Length > 3)
                    {
                        global::System.Array.Copy(depths, 3, result, 3, depths.Length - 3);
                    }

                    result[0] = BitMath.Log2((int)global::System.Math.Floor((1 << depths[0]) * 0.299072 + (1 << depths[1]) * 0.586914 + (1 << depths[2]) * 0.114014) - 1) + 1;
                    result[1] = BitMath.Log2((int)global::System.Math.Floor((1 << depths[0]) * 0.168701 + (1 << depths[1]) * 0.331299 + (1 << depths[2]) * 0.5) - 1) + 1;
                    result[2] = BitMath.Log2((int)global::System.Math.Floor((1 << depths[0]) * 0.5 + (1 << depths[1]) * 0.418701 + (1 << depths[2]) * 0.081299) - 1) + 1;
                    break;
                }
        }

        return result;
    }

    public override int GetChannelIndex(int index) => channelIndices[index];

    public ImageInfo Transform(ImageInfo block, int channel)
    {
        // Channels 3 and up, mode 0 and the disabled state use the source's Transform rather than
        // Transform2.
        if (channel >= 3 || mode == 0 || disabled)
        {
            return source.Transform(block, channel);
        }

        return Transform2(block, channel);
    }

    public void Reset()
    {
    }

    public bool IsChannelSigned(int channel) => false;

    public ImageInfo Transform2(ImageInfo block, int channel)
    {
        if (disabled)
        {
            return source.Transform2(block, channel);
        }

        return mode switch
        {
            0 => source.Transform2(block, channel),
            1 => TransformInteger(block, channel),
            2 => TransformFloat(block, channel),
            _ => throw new ArgumentException(StringResources.GetString(1104382745)),
        };
    }

    private ImageInfo TransformInteger(ImageInfo block, int channel)
    {
        // Channels from 3 up to the channel count need no color math and go straight to the
        // source.
        if (channel >= 3 && channel < GetChannelCount())
        {
            return source.Transform2(block, channel);
        }

        // Recompute when this channel's slot is empty or the request is not inside the cached
        // area; Width and Height act as column and row origin, Channels as the number of columns
        // and TileSize as the number of rows.
        if (buffers[channel] == null || cachedGrid.Width > block.Width || cachedGrid.Height > block.Height || cachedGrid.Width + cachedGrid.Channels < block.Width + block.Channels || cachedGrid.Height + cachedGrid.TileSize < block.Height + block.TileSize)
        {
            int channels = block.Channels;
            int tileSize = block.TileSize;
            // The caller's payload is reused if its length is exactly tileSize * channels; the
            // other two slots always get fresh arrays of that length.
            buffers[channel] = (int[])block.GetPayload();
            if (buffers[channel] == null || buffers[channel].Length != tileSize * channels)
            {
                buffers[channel] = new int[tileSize * channels];
                block.SetPayload(buffers[channel]);
            }

            buffers[(channel + 1) % 3] = new int[buffers[channel].Length];
            buffers[(channel + 2) % 3] = new int[buffers[channel].Length];
            if (block0 == null || block0.GetDataType() != 3)
            {
                block0 = new IntGrid();
            }

            if (block1 == null || block1.GetDataType() != 3)
            {
                block1 = new IntGrid();
            }

            if (block2 == null || block2.GetDataType() != 3)
            {
                block2 = new IntGrid();
            }

            // All three request blocks get the caller's geometry and are filled from source
            // channels 0, 1 and 2.
            block0.Channels = block1.Channels = block2.Channels = block.Channels;
            block0.TileSize = block1.TileSize = block2.TileSize = block.TileSize;
            block0.Width = block1.Width = block2.Width = block.Width;
            block0.Height = block1.Height = block2.Height = block.Height;
            block0 = (IntGrid)source.Transform2(block0, 0);
            int[] data0 = (int[])block0.GetPayload();
            block1 = (IntGrid)source.Transform2(block1, 1);
            int[] data1 = (int[])block1.GetPayload();
            block2 = (IntGrid)source.Transform2(block2, 2);
            int[] data2 = (int[])block2.GetPayload();
            // Output is signed if any input is; Samples 0 and Offset equal to channels mark the
            // output as packed rows with no start offset.
            block.IsSigned = block0.IsSigned || block1.IsSigned || block2.IsSigned;
            block.Samples = 0;
            block.Offset = channels;
            cachedGrid.IsSigned = block.IsSigned;
            cachedGrid.Width = block.Width;
            cachedGrid.Height = block.Height;
            cachedGrid.Channels = block.Channels;
            cachedGrid.TileSize = block.TileSize;
            // The loops run backward from the last element of the last row; each source index
            // starts at its own last element using that source's Samples and Offset, and after
            // each row it skips Offset - channels padding elements, e.g. 2 for an Offset of 6 with
            // 4 columns.
            int target = channels * tileSize - 1;
            int index0 = block0.Samples + (tileSize - 1) * block0.Offset + channels - 1;
            int index1 = block1.Samples + (tileSize - 1) * block1.Offset + channels - 1;
            int index2 = block2.Samples + (tileSize - 1) * block2.Offset + channels - 1;
            for (int row = tileSize - 1; row >= 0; row--)
            {
                int rowEnd;
                for (rowEnd = target - channels; target > rowEnd; target--)
                {
                    // Integer inverse: G = Y - ((Cb + Cr) >> 2), then R = Cr + G and B = Cb + G,
                    // since + binds tighter than >>. With 100, 10, -6: (10 - 6) >> 2 = 1, G = 99,
                    // R = 93, B = 109.
                    buffers[1][target] = data0[index0] - (data1[index1] + data2[index2] >> 2);
                    buffers[0][target] = data2[index2] + buffers[1][target];
                    buffers[2][target] = data1[index1] + buffers[1][target];
                    index0--;
                    index1--;
                    index2--;
                }

                index0 -= block0.Offset - channels;
                index1 -= block1.Offset - channels;
                index2 -= block2.Offset - channels;
            }

            // This channel's array now sits in the caller's block, so its slot is cleared; the
            // other two stay for the following requests.
            buffers[channel] = null;
        }
        else if (channel >= 0 && channel < 3)
        {
            // A later request takes the cached array and gets a Samples offset pointing at its
            // origin inside the cached area: with 64 cached columns and a request two rows down
            // and three columns right, Samples = 2 * 64 + 3 = 131.
            block.SetPayload(buffers[channel]);
            block.IsSigned = cachedGrid.IsSigned;
            block.Samples = (block.Height - cachedGrid.Height) * cachedGrid.Channels + block.Width - cachedGrid.Width;
            block.Offset = cachedGrid.Channels;
            buffers[channel] = null;
        }
        else
        {
            throw new ArgumentException();
        }

        return block;
    }

    private ImageInfo TransformFloat(ImageInfo block, int channel)
    {
        // The source fills a float block, and each value is cast to int into the caller's payload,
        // truncating toward zero (2.7 gives 2, -2.7 gives -2); a null payload is replaced with a
        // new array.
        if (channel >= 3 && channel < GetChannelCount())
        {
            int channels = block.Channels;
            int tileSize = block.TileSize;
            int[] data = (int[])block.GetPayload();
            if (data == null)
            {
                data = new int[tileSize * channels];
                block.SetPayload(data);
            }

            FloatRectangle floatBlock = new FloatRectangle(block.Width, block.Height, channels, tileSize);
            source.Transform2(floatBlock, channel);
            float[] values = (float[])floatBlock.GetPayload();
            int target = channels * tileSize - 1;
            int index = floatBlock.Samples + (tileSize - 1) * floatBlock.Offset + channels - 1;
            for (int row = tileSize - 1; row >= 0; row--)
            {
                int rowEnd;
                for (rowEnd = target - channels; target > rowEnd; target--)
                {
                    data[target] = (int)values[index];
                    index--;
                }

                index -= floatBlock.Offset - channels;
            }

            block.IsSigned = floatBlock.IsSigned;
            block.Samples = 0;
            block.Offset = channels;
            return block;
        }

        if (buffers[channel] == null || cachedGrid.Width > block.Width || cachedGrid.Height > block.Height || cachedGrid.Width + cachedGrid.Channels < block.Width + block.Channels || cachedGrid.Height + cachedGrid.TileSize < block.Height + block.TileSize)
        {
            int channels = block.Channels;
            int tileSize = block.TileSize;
            buffers[channel] = (int[])block.GetPayload();
            if (buffers[channel] == null || buffers[channel].Length != channels * tileSize)
            {
                buffers[channel] = new int[tileSize * channels];
                block.SetPayload(buffers[channel]);
            }

            buffers[(channel + 1) % 3] = new int[buffers[channel].Length];
            buffers[(channel + 2) % 3] = new int[buffers[channel].Length];
            // The fields are crossed here: block2 is filled from source channel 1 into data1 and
            // block1 from channel 2 into data2.
            if (block0 == null || block0.GetDataType() != 4)
            {
                block0 = new FloatRectangle();
            }

            if (block2 == null || block2.GetDataType() != 4)
            {
                block2 = new FloatRectangle();
            }

            if (block1 == null || block1.GetDataType() != 4)
            {
                block1 = new FloatRectangle();
            }

            block0.Channels = block2.Channels = block1.Channels = block.Channels;
            block0.TileSize = block2.TileSize = block1.TileSize = block.TileSize;
            block0.Width = block2.Width = block1.Width = block.Width;
            block0.Height = block2.Height = block1.Height = block.Height;
            block0 = (FloatRectangle)source.Transform2(block0, 0);
            float[] data0 = (float[])block0.GetPayload();
            block2 = (FloatRectangle)source.Transform2(block2, 1);
            float[] data1 = (float[])block2.GetPayload();
            block1 = (FloatRectangle)source.Transform2(block1, 2);
            float[] data2 = (float[])block1.GetPayload();
            block.IsSigned = block0.IsSigned || block1.IsSigned || block2.IsSigned;
            block.Samples = 0;
            block.Offset = channels;
            cachedGrid.IsSigned = block.IsSigned;
            cachedGrid.Width = block.Width;
            cachedGrid.Height = block.Height;
            cachedGrid.Channels = block.Channels;
            cachedGrid.TileSize = block.TileSize;
            int target = channels * tileSize - 1;
            int index0 = block0.Samples + (tileSize - 1) * block0.Offset + channels - 1;
            int index1 = block2.Samples + (tileSize - 1) * block2.Offset + channels - 1;
            int index2 = block1.Samples + (tileSize - 1) * block1.Offset + channels - 1;
            for (int row = tileSize - 1; row >= 0; row--)
            {
                int rowEnd;
                for (rowEnd = target - channels; target > rowEnd; target--)
                {
                    // Floating-point inverse: R = Y + 1.402 Cr, G = Y - 0.34413 Cb - 0.71414 Cr, B
                    // = Y + 1.772 Cb, with 0.5 added before truncation. For Y = 100, Cb = 10, Cr =
                    // 0 this gives 100, 97 and 118.
                    buffers[0][target] = (int)(data0[index0] + 1.402f * data2[index2] + 0.5f);
                    buffers[1][target] = (int)(data0[index0] - 0.34413f * data1[index1] - 0.71414f * data2[index2] + 0.5f);
                    buffers[2][target] = (int)(data0[index0] + 1.772f * data1[index1] + 0.5f);
                    index0--;
                    index1--;
                    index2--;
                }

                index0 -= block0.Offset - channels;
                index1 -= block2.Offset - channels;
                index2 -= block1.Offset - channels;
            }

            buffers[channel] = null;
        }
        else if (channel >= 0 && channel <= 3)
        {
            block.SetPayload(buffers[channel]);
            block.IsSigned = cachedGrid.IsSigned;
            block.Samples = (block.Height - cachedGrid.Height) * cachedGrid.Channels + block.Width - cachedGrid.Width;
            block.Offset = cachedGrid.Channels;
            buffers[channel] = null;
        }
        else
        {
            throw new ArgumentException();
        }

        return block;
    }

    /// <summary>
    /// The source is positioned first so the tile index reflects the new tile. A zero table value
    /// gives mode 0; otherwise up to three channels are checked for reversibility: three give mode
    /// 1, none give mode 2, and a mix throws. With fewer than three channels the count never
    /// reaches 3, so only zero is accepted.
    /// </summary>
    public override void ConfigureMode(int x, int y)
    {
        source.ConfigureMode(x, y);
        TileIndex = GetTileIndex();
        if ((int)transformTable.GetTileValue(TileIndex) == 0)
        {
            mode = 0;
            return;
        }

        int count = ((source.GetChannelCount() > 3) ? 3 : source.GetChannelCount());
        int reversible = 0;
        for (int i = 0; i < count; i++)
        {
            reversible += filterTable.IsReversible(TileIndex, i) ? 1 : 0;
        }

        if (reversible == 3)
        {
            mode = 1;
            return;
        }

        if (reversible == 0)
        {
            mode = 2;
            return;
        }

        throw new ArgumentException(StringResources.GetString(1104381399) + TileIndex);
    }

    /// <summary>
    /// Same choice of mode as the positioned overload, made after the source's own parameterless
    /// configuration.
    /// </summary>
    public override void ConfigureMode()
    {
        source.ConfigureMode();
        TileIndex = GetTileIndex();
        if ((int)transformTable.GetTileValue(TileIndex) == 0)
        {
            mode = 0;
            return;
        }

        int count = ((source.GetChannelCount() > 3) ? 3 : source.GetChannelCount());
        int reversible = 0;
        for (int i = 0; i < count; i++)
        {
            reversible += filterTable.IsReversible(TileIndex, i) ? 1 : 0;
        }

        if (reversible == 3)
        {
            mode = 1;
            return;
        }

        if (reversible == 0)
        {
            mode = 2;
            return;
        }

        throw new ArgumentException(StringResources.GetString(1104381399) + TileIndex);
    }
}
