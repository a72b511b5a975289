/// <summary>
/// Holds a rectangle as four 16-bit edges that round-trip through an 8-byte binary layout. Read and
/// Write handle the fields in left, top, right, bottom order. Describe appends one labelled line
/// per edge after the base class's description.
/// </summary>
[Layout(Size = 8)]
internal sealed class BoundsRecord : StructureBase
{
    private short left;
    private short top;
    private short right;
    private short bottom;

    public BoundsRecord()
    {
    }

    public short GetLeft()
    {
        return left;
    }

    public void SetLeft(short A_1)
    {
        left = A_1;
    }

    public short GetTop()
    {
        return top;
    }

    public void SetTop(short A_1)
    {
        top = A_1;
    }

    public short GetRight()
    {
        return right;
    }

    public void SetRight(short A_1)
    {
        right = A_1;
    }

    public short GetBottom()
    {
        return bottom;
    }

    public void SetBottom(short A_1)
    {
        bottom = A_1;
    }

    /// <summary>
    /// BinaryReader reads each Int16 as little-endian. The order must match Write, or the edges
    /// swap places on a round trip.
    /// </summary>
    public override void Read(System.IO.BinaryReader A_1)
    {
        SetLeft(A_1.ReadInt16());
        SetTop(A_1.ReadInt16());
        SetRight(A_1.ReadInt16());
        SetBottom(A_1.ReadInt16());
    }

    public override void Write(System.IO.BinaryWriter A_1)
    {
        A_1.Write(GetLeft());
        A_1.Write(GetTop());
        A_1.Write(GetRight());
        A_1.Write(GetBottom());
    }

    public override void Describe(System.Text.StringBuilder A_1)
    {
        base.Describe(A_1);
        A_1.AppendLine(ResourceStrings.ResolveString(1898319542) + GetLeft().ToString());
        A_1.AppendLine(ResourceStrings.ResolveString(1898319524) + GetTop().ToString());
        A_1.AppendLine(ResourceStrings.ResolveString(1898319577) + GetRight().ToString());
        A_1.AppendLine(ResourceStrings.ResolveString(1898319560) + GetBottom().ToString());
    }
}
