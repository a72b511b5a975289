/// <summary>
/// Holds width, height, depth and a byte array as public mutable fields. The four-argument
/// constructor assigns them, while the empty one leaves their defaults. ToString joins resource
/// labels with each value and the array's length, or with another resource string when Data is
/// null.
/// </summary>
internal class GeometryBase
{
    public int Height;

    public int Width;

    public int Depth;

    public byte[] Data;

    public GeometryBase()
    {
    }

    public GeometryBase(int width, int height, int depth, byte[] data)
    {
        Width = width;
        Height = height;
        Depth = depth;
        Data = data;
    }

    public override string ToString()
    {
        return string.Concat(new string[]
        {
            ResourceStrings.GetString(-1865194760),
            Width.ToString(),
            ResourceStrings.GetString(-1865194769),
            Height.ToString(),
            ResourceStrings.GetString(-1865194796),
            Depth.ToString(),
            ResourceStrings.GetString(-1865194814),
            (Data != null) ? Data.Length.ToString() : ResourceStrings.GetString(-1865195203)
        });
    }
}
