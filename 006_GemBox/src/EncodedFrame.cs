/// <summary>
/// Mutable holder for a frame's pixels, width, height, bit depth and progressive flag, each exposed
/// as a getter/setter method pair. Nothing is validated or derived, so fields stay null, zero or
/// false until set.
/// </summary>
internal sealed class EncodedFrame
{
    
    private Frame2 pixels;
    
    private int width;
    
    private bool progressive;

    private int height;
    
    private int bitDepth;

    public Frame2 Pixels()
    {
        return pixels;
    }

    public void Pixels(Frame2 value)
    {
        pixels = value;
    }

    public int Width()
    {
        return width;
    }

    public void Width(int value)
    {
        width = value;
    }

    public bool Progressive()
    {
        return progressive;
    }

    public void Progressive(bool value)
    {
        progressive = value;
    }

    public int Height()
    {
        return height;
    }

    public void Height(int value)
    {
        height = value;
    }

    public int BitDepth()
    {
        return bitDepth;
    }

    public void BitDepth(int value)
    {
        bitDepth = value;
    }
}
