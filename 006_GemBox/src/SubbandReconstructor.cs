/// <summary>
/// Rebuilds each image component on demand from a tree of transform subbands supplied by source.
/// ReadBlock picks integer or float storage from the component's root node. It calls Reconstruct
/// once per component to copy code blocks into a cached full buffer and merge subbands with
/// Synthesize, then points the caller's block at a window of that shared buffer. ReadBlockBuffered
/// copies the window into the block's own array instead. Prepare and Reset refresh per-component
/// root levels from the current sample and clear the cache, so later reads rebuild it.
/// </summary>
internal sealed class SubbandReconstructor : BlockTransformBase {
    /// <summary>
    /// Number of code blocks in the subbands Prepare counts for the current resolution, summed over
    /// components.
    /// </summary>
    private int blockCount;

    private IGlyphShaper source;

    /// <summary>
    /// Storage kind of the component being read, as GetColorType reports it: 3 selects integer
    /// matrices, 4 float buffers. It is 3 when the root has no first value.
    /// </summary>
    private int dataType;

    /// <summary>
    /// One rebuilt component per entry, filled by ReadBlock and cleared by Prepare and Reset.
    /// Blocks from ReadBlock share these arrays.
    /// </summary>
    private ImageHeaderBase[] reconstructed;

    /// <summary>
    /// Root level of each component for the current sample. It feeds the limit ResolutionLevel -
    /// MaxResolutionLevel + level that sets how deep synthesis goes.
    /// </summary>
    private int[] levels;

    private System.Collections.Generic.Dictionary<int, bool[]> emptyFlags = new System.Collections.Generic.Dictionary<int, bool[]>();

    public SubbandReconstructor(IGlyphShaper source, DecodeContext3 context) : base(source, context) {
        this.source = source;
        int count = source.GetStride();
        reconstructed = new ImageHeaderBase[count];
        levels = new int[count];
    }

    /// <summary>
    /// A node without children counts as empty. A node with children is empty only when all four
    /// children are empty and both its first and second values report IsIdentity.
    /// </summary>
    private bool IsEmpty(TreeNodeBase node) {
        return !node.HasChildren || IsEmpty(node.FirstChild()) && IsEmpty(node.SecondChild()) && IsEmpty(node.ThirdChild()) && IsEmpty(node.FourthChild()) && ((TreeNode)node).firstValue.IsIdentity() && ((TreeNode)node).secondValue.IsIdentity();
    }

    public override bool IsBlockEmpty(int sample, int component) {
        bool[] flags;
        // Flags for a sample are computed for every component at once and cached, so later queries
        // for that sample are lookups. A missing or null entry is recomputed.
        if (!emptyFlags.TryGetValue(sample, out flags) || flags == null) {
            flags = new bool[GetStride()];
            for (int index = flags.Length - 1; index >= 0; index--) {
                flags[index] = IsEmpty(source.MakeRange(sample, index));
            }

            emptyFlags[sample] = flags;
        }

        return flags[component];
    }

    public override int GetBlockWidth(int component) {
        return source.GetAdvanceWidth(component);
    }

    public override int GetBlockHeight(int component) {
        return source.GetLeftSideBearing(component);
    }

    /// <summary>
    /// The cache is sized with Lerp and Blend as row length and row count, matching the
    /// constructors' Depth, Width, Height, Stride order. Width and Depth serve as the block's row
    /// and column origin. So origin row 8, column 16 in a cache with row length 64 gives Offset 64
    /// * 8 + 16 = 528 and Padding 64.
    /// </summary>
    public override ImageHeaderBase ReadBlock(ImageHeaderBase block, int component) {
        int sample = GetSamples();
        if (source.MakeRange(sample, component).FirstValue() == null) {
            dataType = 3;
        } else {
            dataType = source.MakeRange(sample, component).FirstValue().GetColorType();
        }

        if (reconstructed[component] == null) {
            int type = dataType;
            if (type != 3) {
                if (type == 4) {
                    reconstructed[component] = new FloatBuffer(0, 0, Lerp(sample, component), Blend(sample, component));
                }
            } else {
                reconstructed[component] = new IntegerMatrix(0, 0, Lerp(sample, component), Blend(sample, component));
            }

            Reconstruct(reconstructed[component], source.MakeRange(sample, component), component);
        }

        // A caller block of the other storage kind is replaced by one of the right kind with the
        // same origin and size, since the shared array must match its element type.
        if (block.GetColorType() != dataType) {
            if (dataType == 3) {
                block = new IntegerMatrix(block.Depth, block.Width, block.Height, block.Stride);
            } else {
                block = new FloatBuffer(block.Depth, block.Width, block.Height, block.Stride);
            }
        }

        block.SetRawData(reconstructed[component].GetRawData());
        block.Offset = reconstructed[component].Height * block.Width + block.Depth;
        block.Padding = reconstructed[component].Height;
        block.IsPlanar = false;
        return block;
    }

    /// <summary>
    /// The target array is taken from the block before ReadBlock, because ReadBlock replaces the
    /// block's data with the shared cache. The array is reused if it has the right type and at
    /// least Height * Stride elements. Each of the Stride rows is then copied Height elements at a
    /// time. The result is packed with Offset 0 and Padding Height, so writing to it leaves the
    /// cache untouched.
    /// </summary>
    public override ImageHeaderBase ReadBlockBuffered(ImageHeaderBase block, int component) {
        object buffer = null;
        switch (block.GetColorType()) {
        case 3:
            int[] intData = (int[])block.GetRawData();
            if (intData == null || intData.Length < block.Height * block.Stride) {
                intData = new int[block.Height * block.Stride];
            }

            buffer = intData;
            break;
        case 4:
            float[] floatData = (float[])block.GetRawData();
            if (floatData == null || floatData.Length < block.Height * block.Stride) {
                floatData = new float[block.Height * block.Stride];
            }

            buffer = floatData;
            break;
        }

        block = ReadBlock(block, component);
        object reconstructedData = block.GetRawData();
        if (buffer == null || buffer.GetType() != reconstructedData.GetType()) {
            buffer = System.Array.CreateInstance(reconstructedData.GetType().GetElementType(), block.Height * block.Stride);
        }
        for (int line = block.Stride - 1; line >= 0; line--) {
            System.Array.Copy((System.Array)reconstructedData, block.Offset + line * block.Padding, (System.Array)buffer, line * block.Height, block.Height);
        }
        block.SetRawData(buffer);
        block.Offset = 0;
        block.Padding = block.Height;
        return block;
    }

    /// <summary>
    /// Runs one level of the inverse two-dimensional transform in place over the node's rectangle:
    /// every row with firstValue, then every column with secondValue. The rectangle starts at row
    /// top - image.Width and column left - image.Depth of a buffer whose rows are image.Height
    /// apart. One scratch buffer of max(width, height) elements serves both passes.
    /// </summary>
    private void Synthesize(ImageHeaderBase image, TreeNode node, int component) {
        if (node.PixelWidth == 0 || node.PixelHeight == 0) {
            return;
        }

        int row, offset, height;
        object buffer;
        int width, column, index;
        object data = image.GetRawData();
        int type;
        int left = node.Left;
        int top = node.Top;
        width = node.PixelWidth;
        height = node.PixelHeight;
        buffer = null;
        type = node.FirstValue().GetColorType();
        switch (type) {
        case 3:
            buffer = new int[width >= height ? width : height];
            break;
        case 4:
            buffer = new float[width >= height ? width : height];
            break;
        }

        offset = (top - image.Width) * image.Height + left - image.Depth;
        // Even ParityX puts (width + 1) / 2 low-pass samples first and width / 2 high-pass samples
        // after, and odd parity swaps the counts. So width 5 splits 3 then 2 when even and 2 then
        // 3 when odd. Results go back to the same row with step 1.
        if (node.ParityX % 2 == 0) {
            row = 0;
            while (row < height) {
                System.Array.Copy((System.Array)data, offset, (System.Array)buffer, 0, width);
                node.firstValue.SynthesizeLowFirst(buffer, 0, (width + 1) / 2, 1, buffer, (width + 1) / 2, width / 2, 1, data, offset, 1);
                row++;
                offset += image.Height;
            }
        } else {
            row = 0;
            while (row < height) {
                System.Array.Copy((System.Array)data, offset, (System.Array)buffer, 0, width);
                node.firstValue.SynthesizeHighFirst(buffer, 0, width / 2, 1, buffer, width / 2, (width + 1) / 2, 1, data, offset, 1);
                row++;
                offset += image.Height;
            }
        }

        // The row pass moved offset down by height rows, so it is reset to the rectangle's
        // top-left corner.
        offset = (top - image.Width) * image.Height + left - image.Depth;
        type = node.FirstValueAlias().GetColorType();
        // Columns are gathered bottom-up element by element with step image.Height, so this pass
        // is split by element type. The even or odd split applies to height, and results are
        // written back with the same step.
        switch (type) {
        case 3:
            int[] intData = (int[])data;
            int[] intBuffer = (int[])buffer;
            if (node.ParityY % 2 == 0) {
                column = 0;
                while (column < width) {
                    row = height - 1;
                    index = offset + row * image.Height;
                    while (row >= 0) {
                        intBuffer[row] = intData[index];
                        row--;
                        index -= image.Height;
                    }

                    node.secondValue.SynthesizeLowFirst(buffer, 0, (height + 1) / 2, 1, buffer, (height + 1) / 2, height / 2, 1, data, offset, image.Height);
                    column++;
                    offset++;
                }

                return;
            }

            column = 0;
            while (column < width) {
                row = height - 1;
                index = offset + row * image.Height;
                while (row >= 0) {
                    intBuffer[row] = intData[index];
                    row--;
                    index -= image.Height;
                }

                node.secondValue.SynthesizeHighFirst(buffer, 0, height / 2, 1, buffer, height / 2, (height + 1) / 2, 1, data, offset, image.Height);
                column++;
                offset++;
            }

            return;
        case 4:
            float[] floatData = (float[])data;
            float[] floatBuffer = (float[])buffer;
            if (node.ParityY % 2 == 0) {
                column = 0;
                while (column < width) {
                    row = height - 1;
                    index = offset + row * image.Height;
                    while (row >= 0) {
                        floatBuffer[row] = floatData[index];
                        row--;
                        index -= image.Height;
                    }

                    node.secondValue.SynthesizeLowFirst(buffer, 0, (height + 1) / 2, 1, buffer, (height + 1) / 2, height / 2, 1, data, offset, image.Height);
                    column++;
                    offset++;
                }

                return;
            }

            column = 0;
            while (column < width) {
                row = height - 1;
                index = offset + row * image.Height;
                while (row >= 0) {
                    floatBuffer[row] = floatData[index];
                    row--;
                    index -= image.Height;
                }

                node.secondValue.SynthesizeHighFirst(buffer, 0, height / 2, 1, buffer, height / 2, (height + 1) / 2, 1, data, offset, image.Height);
                column++;
                offset++;
            }

            return;
        }
    }

    /// <summary>
    /// A leaf copies its code blocks into the image. A parent always rebuilds its first child, but
    /// rebuilds the other three and runs Synthesize only when its Level is at most ResolutionLevel
    /// - MaxResolutionLevel + levels[component]. For example, 3 - 5 + 5 gives a limit of 3, so
    /// nodes of Level 4 or 5 keep only their first child.
    /// </summary>
    private void Reconstruct(ImageHeaderBase image, TreeNode node, int component) {
        if (!node.HasChildren) {
            if (node.PixelWidth == 0 || node.PixelHeight == 0) {
                return;
            }

            ImageHeaderBase block;
            if (dataType == 3) {
                block = new IntegerMatrix();
            } else {
                block = new FloatBuffer();
            }

            int row, blockY, blockX;
            object blockData, imageData;
            IntPoint count = node.BlockCount;
            imageData = image.GetRawData();
            for (blockY = 0; blockY < count.Y; blockY++) {
                for (blockX = 0; blockX < count.X; blockX++) {
                    // source.ApplyPositioning fills, and may replace, the block for grid cell
                    // (blockY, blockX). Its Stride rows of Height elements land at image row
                    // block.Width + row, column block.Depth.
                    block = source.ApplyPositioning(component, blockY, blockX, node, block);
                    blockData = block.GetRawData();
                    for (row = block.Stride - 1; row >= 0; row--) {
                        System.Array.Copy((System.Array)blockData, block.Offset + row * block.Padding, (System.Array)imageData, (block.Width + row) * image.Height + block.Depth, block.Height);
                    }
                }
            }

            return;
        }

        if (node.HasChildren) {
            Reconstruct(image, (TreeNode)node.FirstChild(), component);
            if (node.Level <= ResolutionLevel - MaxResolutionLevel + levels[component]) {
                Reconstruct(image, (TreeNode)node.SecondChild(), component);
                Reconstruct(image, (TreeNode)node.ThirdChild(), component);
                Reconstruct(image, (TreeNode)node.FourthChild(), component);
                Synthesize(image, node, component);
            }
        }
    }

    public override int GetPixelType(int component) {
        return FormatConstants2.DefaultValue;
    }

    /// <summary>
    /// Base preparation runs first; then root levels are refreshed, the cache is cleared and
    /// blockCount is recounted.
    /// </summary>
    public override void Prepare(int x, int y) {
        base.Prepare(x, y);
        TreeNode subband;
        int level;
        TreeNode root;
        int component, index, current;
        int count = source.GetStride();
        int sample = source.GetSamples();
        for (component = 0; component < count; component++) {
            levels[component] = source.MakeRange(sample, component).Level;
        }

        if (reconstructed != null) {
            for (index = reconstructed.Length - 1; index >= 0; index--) {
                reconstructed[index] = null;
            }
        }

        blockCount = 0;
        for (current = 0; current < count; current++) {
            root = source.MakeRange(sample, current);
            // Level 0 counts only subband (0, 0), and each higher level up to the limit adds
            // subbands 1, 2 and 3, skipping null ones. A limit of 2 thus counts up to seven
            // subbands per component.
            for (level = 0; level <= ResolutionLevel - MaxResolutionLevel + root.Level; level++) {
                if (level == 0) {
                    subband = (TreeNode)root.GetSubband(0, 0);
                    if (subband != null) {
                        blockCount += subband.BlockCount.X * subband.BlockCount.Y;
                    }
                } else {
                    subband = (TreeNode)root.GetSubband(level, 1);
                    if (subband != null) {
                        blockCount += subband.BlockCount.X * subband.BlockCount.Y;
                    }

                    subband = (TreeNode)root.GetSubband(level, 2);
                    if (subband != null) {
                        blockCount += subband.BlockCount.X * subband.BlockCount.Y;
                    }

                    subband = (TreeNode)root.GetSubband(level, 3);
                    if (subband != null) {
                        blockCount += subband.BlockCount.X * subband.BlockCount.Y;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repeats Prepare's level refresh and cache clear but doesn't recount blockCount.
    /// </summary>
    public override void Reset() {
        base.Reset();
        int index;
        int count = source.GetStride();
        int sample = source.GetSamples();
        for (int component = 0; component < count; component++) {
            levels[component] = source.MakeRange(sample, component).Level;
        }

        if (reconstructed != null) {
            for (index = reconstructed.Length - 1; index >= 0; index--) {
                reconstructed[index] = null;
            }
        }
    }
}
