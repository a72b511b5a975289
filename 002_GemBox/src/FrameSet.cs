/// <summary>
/// Holds a set of frames, each an int array laid out row by row with rows of width entries, plus
/// one key-frame flag per frame. Most of its drawing-metric members return the stored width,
/// height, frame count or mapped index, or a fixed constant. Several setters accept only index zero
/// or always throw. CopyFrame is where the pixel data is used: it copies a rectangle out of one
/// frame into the region it is given.
/// </summary>
internal class FrameSet : ArrayStorage, IDrawingMetrics {
    private readonly int width;
    private readonly int height;
    private readonly int frameCount;
    private readonly int mappedIndex;
    private readonly bool[] keyFrames;
    private readonly int[][] frames;
    public FrameSet(int width, int height, int frameCount, int mappedIndex, bool[] keyFrames, int[][] frames) {
        this.width = width;
        this.height = height;
        this.frameCount = frameCount;
        this.mappedIndex = mappedIndex;
        this.keyFrames = keyFrames;
        this.frames = frames;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetWidth() {
        return width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetHeight() {
        return height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffsetX() {
        return width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffsetY() {
        return height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetMarginLeft() {
        return width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetMarginRight() {
        return height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetMarginTop() {
        return frameCount;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetMarginBottom() {
        return 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetSpacing() {
        return 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetPadding() {
        return 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetStride() {
        return 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount() {
        return 0;
    }
    public int GetValueAt(int index) {
        return 1;
    }
    public int GetUnitCount(int index) {
        return 1;
    }
    /// <summary>
    /// Both this method and GetRange accept only index zero, and they ignore the value argument.
    /// Any other index throws InvalidOperationException.
    /// </summary>
    public int SetRange(int index, int value) {
        if (index != 0) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367922));
        }
        return width;
    }
    public int GetRange(int index, int value) {
        if (index != 0) {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367922));
        }
        return height;
    }
    public int ResolveIndex(int index) {
        return width;
    }
    public int GetOffsetFor(int index) {
        return height;
    }
    public int GetMappedIndex(int index) {
        return mappedIndex;
    }
    public void SetValueAt(int index, int value) {
        // Only the pair (0, 0) is accepted, and it changes nothing; any other pair throws
        // ArgumentException.
        if (index != 0 || value != 0) {
            throw new System.ArgumentException();
        }
    }
    public void ClearValues() {
        throw new ContentStateException();
    }
    /// <summary>
    /// Resets the point to (0, 0) in place and returns the same instance, or returns a new (0, 0)
    /// pair when given null. TransformBack does the same with (1, 1).
    /// </summary>
    public CoordinatePair Transform(CoordinatePair point) {
        if (point != null) {
            point.atvn = 0;
            point.atvo = 0;
            return point;
        }
        return new CoordinatePair(0, 0);
    }
    public int GetScaled(int index) {
        return 0;
    }
    public int GetBaseline(int index) {
        return 0;
    }
    public CoordinatePair TransformBack(CoordinatePair point) {
        if (point != null) {
            point.atvn = 1;
            point.atvo = 1;
            return point;
        }
        return new CoordinatePair(1, 1);
    }
    public int GetDefault() {
        return 1;
    }
    public int GetZero(int index) {
        return 0;
    }
    /// <summary>
    /// The region's width and height fields are read as the starting column and row, pitch as the
    /// number of columns, and channels as the number of rows. Example: with a frame width of 10 and
    /// a region at column 2, row 3, pitch 4 and channels 2, the copy takes source entries 32 to 35
    /// and 42 to 45 into an eight-entry array.
    /// </summary>
    public PixelFormat4 CopyFrame(PixelFormat4 region, int frame) {
        if (frame < 0 || frame >= frameCount) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898366989));
        }
        int row, index, column, source;
        int[] data = new int[region.pitch * region.channels];
        row = region.height;
        index = 0;
        for (; row < region.height + region.channels; row++) {
            column = region.width;
            source = row * width + region.width;
            while (column < region.width + region.pitch) {
                data[index] = frames[frame][source];
                column++;
                index++;
                source++;
            }
        }
        // The offset is set to pitch, which is the length of each copied row. The region is marked
        // non-planar, the data is attached, and the same region instance is returned.
        region.precision = 0;
        region.offset = region.pitch;
        region.isPlanar = false;
        region.SetValue(data);
        return region;
    }
    public PixelFormat4 CopyFrameFromRegion(PixelFormat4 region, int frame) {
        // Copies into a new IntArray built from the region's four fields, so CopyFrame updates
        // that copy and leaves the caller's region untouched.
        IntArray copy = new IntArray(region.width, region.height, region.pitch, region.channels);
        return CopyFrame(copy, frame);
    }
    public void Reset() {
    }
    public bool IsKeyFrame(int frame) {
        // Frame numbers outside 0 to frameCount - 1 throw ArgumentOutOfRangeException, as in
        // CopyFrame.
        if (frame < 0 || frame >= frameCount) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898366976));
        }
        return keyFrames[frame];
    }
}
