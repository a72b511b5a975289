using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Two 32-bit integers, offset then length, make up the 8 bytes declared here.
/// </summary>
[Size(Size = 8)]
internal sealed class Extent : WmfRecordBase2
{
    private int offset;
    private int length;

    public Extent() : base()
    {
    }

    public int GetOffset()
    {
        return this.offset;
    }

    public void SetOffset(int a)
    {
        this.offset = a;
    }

    public int GetLength()
    {
        return this.length;
    }

    public void SetLength(int a)
    {
        this.length = a;
    }

    /// <summary>
    /// Field order must match Write: offset first, then length.
    /// </summary>
    public override void Read(BinaryReader a)
    {
        this.SetOffset(a.ReadInt32());
        this.SetLength(a.ReadInt32());
    }

    public override void Write(BinaryWriter a)
    {
        a.Write(this.GetOffset());
        a.Write(this.GetLength());
    }

    public override void AppendDetails(StringBuilder a)
    {
        base.AppendDetails(a);
        a.AppendLine(StringTable.bvwc(-1060892849) + this.GetOffset().ToString());
        a.AppendLine(StringTable.bvwc(-1060892862) + this.GetLength().ToString());
    }
}
