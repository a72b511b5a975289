/// <summary>
/// Fields are public and mutable; only X and Y are set by the constructor, so Depth, Length and
/// Offset start at zero and Buffer at null.
/// </summary>
internal sealed class GridPoint
{
    public int Y;

    public int X;

    public int Depth;

    public int Length;

    public int[] Buffer;

    public int Offset;

    public GridPoint(int x, int y)
    {
        X = x;
        Y = y;
    }

    public override string ToString()
    {
        return StringResources.GetString(1104403576) + Y.ToString() + StringResources.GetString(1104403566) + X.ToString() + StringResources.GetString(1104403869) + Depth.ToString() + StringResources.GetString(1104295908) + Length.ToString() + StringResources.GetString(1104403840) + Offset.ToString() + StringResources.GetString(1104296956);
    }
}
