/// <summary>
/// Mutable holder for an array of byte-array frames plus a width and height. The constructor routes
/// each value through its setter. Nothing ties the frame data to the dimensions.
/// </summary>
sealed class FrameBuffer {
    byte[][] frames;
    int width;
    int height;
    public FrameBuffer (byte[][] frames, int width, int height)
    {
        SetFrames (frames);
        SetWidth (width);
        SetHeight (height);
    }
    public byte[][] GetFrames ()
    {
        return frames;
    }
    public void SetFrames (byte[][] value)
    {
        frames = value;
    }
    public int GetWidth ()
    {
        return width;
    }
    public void SetWidth (int value)
    {
        width = value;
    }
    public int GetHeight ()
    {
        return height;
    }
    public void SetHeight (int value)
    {
        height = value;
    }
}
