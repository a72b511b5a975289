/// <summary>
/// Adapts an IGeometryProcessor so callers get blocks in the data layout they ask for: rank 3
/// blocks carry int[] data and rank 4 blocks carry float[] data. Both public transform calls go
/// through Convert, which forwards the request to the source and keeps the source's result in
/// buffer. When that result has the other rank, Convert copies it into the caller's block with
/// fixed-point scaling by 2^fractionBits. fractionBits comes from the constructor for float-to-int
/// conversion and is overwritten from the source's MapIndex whenever int data is turned into
/// floats. buffer carries over between calls, so its rank at the start of a call is that of the
/// last source result.
/// </summary>
internal sealed class PixelDepthConverter : DrawableBase, IGeometryProcessor, IGridMetrics {
    private IGeometryProcessor source;
    private int fractionBits;
    private ContentNode buffer = new IntPixelGrid();
    public PixelDepthConverter(IGeometryProcessor source, int fractionBits) : base(source) {
        this.source = source;
        this.fractionBits = fractionBits;
    }
    public PixelDepthConverter(IGeometryProcessor source) : base(source) {
        this.source = source;
        fractionBits = 0;
    }
    /// <summary>
    /// Ignores component and reports the current fractionBits, which reflects the source once an
    /// int-to-float conversion has run.
    /// </summary>
    public int MapIndex(int component) {
        return fractionBits;
    }
    public ContentNode ConcatTransform(ContentNode block, int component) {
        return Convert(block, component, false);
    }
    public void Reset2() {
    }
    public bool IsSupported(int component) {
        return false;
    }
    public ContentNode ApplyTransform(ContentNode block, int component) {
        return Convert(block, component, true);
    }
    private ContentNode Convert(ContentNode block, int component, bool applyTransform) {
        int dataType = block.GetRank();
        ContentNode request;
        // A block whose rank matches buffer goes to the source as is; otherwise buffer is reused
        // as the request, with the block's position and size copied onto it.
        if (dataType == buffer.GetRank()) {
            request = block;
        } else {
            request = buffer;
            request.X = block.X;
            request.Y = block.Y;
            request.Width = block.Width;
            request.Height = block.Height;
        }
        if (applyTransform) {
            buffer = source.ApplyTransform(request, component);
        } else {
            buffer = source.ConcatTransform(request, component);
        }
        // No conversion is needed here: the source's own block is returned, not the caller's.
        if (buffer.GetRank() == dataType) {
            return buffer;
        }
        int width = buffer.Width;
        int height = buffer.Height;
        if (dataType == 3) {
            int[] target = (int[])block.GetData();
            // The caller's array is reused when it holds at least width × height values; otherwise
            // a new one is attached to the block.
            if (target == null || target.Length < width * height) {
                target = new int[width * height];
                block.SetData(target);
            }
            // The result is packed: stride equals width and offset is 0, whatever the source's
            // stride and offset.
            block.Stride = buffer.Width;
            block.Offset = 0;
            block.Progressive = buffer.Progressive;
            float[] values = (float[])buffer.GetData();
            if (fractionBits != 0) {
                float scale = 1 << fractionBits;
                // Both indexes walk backward from the last pixel, and after each row the source
                // index skips the stride padding. Example: width 4, stride 6, offset 0, height 2:
                // source 9..6 fills target 7..4, then 5 − 2 = 3, so source 3..0 fills target 3..0.
                int targetIndex = width * height - 1;
                int sourceIndex = buffer.Offset + (height - 1) * buffer.Stride + width - 1;
                for (int row = height - 1; row >= 0; row--) {
                    int rowStart = targetIndex - width;
                    while (targetIndex > rowStart) {
                        if (values[sourceIndex] > 0f) {
                            // Rounds half away from zero: with fractionBits 4, 2.3 × 16 = 36.8
                            // becomes 37 and −2.3 becomes −37.
                            target[targetIndex] = (int)(values[sourceIndex] * scale + 0.5f);
                        } else {
                            target[targetIndex] = (int)(values[sourceIndex] * scale - 0.5f);
                        }
                        targetIndex--;
                        sourceIndex--;
                    }
                    sourceIndex -= buffer.Stride - width;
                }
            } else {
                int targetIndex = width * height - 1;
                int sourceIndex = buffer.Offset + (height - 1) * buffer.Stride + width - 1;
                for (int row = height - 1; row >= 0; row--) {
                    int rowStart = targetIndex - width;
                    while (targetIndex > rowStart) {
                        if (values[sourceIndex] > 0f) {
                            target[targetIndex] = (int)(values[sourceIndex] + 0.5f);
                        } else {
                            target[targetIndex] = (int)(values[sourceIndex] - 0.5f);
                        }
                        targetIndex--;
                        sourceIndex--;
                    }
                    sourceIndex -= buffer.Stride - width;
                }
            }
        } else if (dataType == 4) {
            float[] target = (float[])block.GetData();
            if (target == null || target.Length < width * height) {
                target = new float[width * height];
                block.SetData(target);
            }
            block.Stride = buffer.Width;
            block.Offset = 0;
            block.Progressive = buffer.Progressive;
            int[] values = (int[])buffer.GetData();
            // The source's fraction bits for this component replace the stored value, so later
            // float-to-int conversions use them too.
            fractionBits = source.MapIndex(component);
            if (fractionBits != 0) {
                // Example: with 4 fraction bits, 37 becomes 37 / 16 = 2.3125.
                float scale = 1f / (1 << fractionBits);
                int targetIndex = width * height - 1;
                int sourceIndex = buffer.Offset + (height - 1) * buffer.Stride + width - 1;
                for (int row = height - 1; row >= 0; row--) {
                    int rowStart = targetIndex - width;
                    while (targetIndex > rowStart) {
                        target[targetIndex] = values[sourceIndex] * scale;
                        targetIndex--;
                        sourceIndex--;
                    }
                    sourceIndex -= buffer.Stride - width;
                }
            } else {
                int targetIndex = width * height - 1;
                int sourceIndex = buffer.Offset + (height - 1) * buffer.Stride + width - 1;
                for (int row = height - 1; row >= 0; row--) {
                    int rowStart = targetIndex - width;
                    while (targetIndex > rowStart) {
                        target[targetIndex] = values[sourceIndex];
                        targetIndex--;
                        sourceIndex--;
                    }
                    sourceIndex -= buffer.Stride - width;
                }
            }
        } else {
            throw new System.ArgumentException(StringTable.GetString(-1060659998));
        }
        return block;
    }
}
