/// <summary>
/// Extension methods on BorderSide3: Opposite maps each of Bottom, Left, Top and Right to the side
/// across from it, and IsStartEdge returns true only for Top and Bottom.
/// </summary>
internal static class BorderSideExtensions
{
    public static BorderSide3 Opposite(this BorderSide3 side)
    {
        switch (side)
        {
            case BorderSide3.Bottom:
                return BorderSide3.Top;
            case BorderSide3.Left:
                return BorderSide3.Right;
            case BorderSide3.Top:
                return BorderSide3.Bottom;
            case BorderSide3.Right:
                return BorderSide3.Left;
            default:
                // Any other BorderSide3 value has no opposite and throws.
                throw new System.NotSupportedException();
        }
    }

    public static bool IsStartEdge(this BorderSide3 side)
    {
        if (side != BorderSide3.Bottom)
            return side == BorderSide3.Top;
        return true;
    }
}
