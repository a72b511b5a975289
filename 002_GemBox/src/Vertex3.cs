/*
 * Reads and writes a fixed 12-byte record of three single-precision floats in x, y, z order, which
 * matches the declared size, and describes each coordinate on its own line.
 */
using System;
using System.IO;
using System.Text;

[Layout(Size = 12)]
sealed class Vertex3 : StructureBase
{
    Single x;
    Single y;
    Single z;

    public Vertex3()
    {
    }

    public Single GetX()
    {
        return (x);
    }

    public void SetX(Single value)
    {
        x = value;
    }

    public Single GetY()
    {
        return (y);
    }

    public void SetY(Single value)
    {
        y = value;
    }

    public Single GetZ()
    {
        return (z);
    }

    public void SetZ(Single value)
    {
        z = value;
    }

    /// <summary>
    /// Read and Write must keep the same x, y, z order, or a written vertex will not read back
    /// unchanged.
    /// </summary>
    public override void Read(BinaryReader reader)
    {
        SetX(reader.ReadSingle());
        SetY(reader.ReadSingle());
        SetZ(reader.ReadSingle());
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(GetX());
        writer.Write(GetY());
        writer.Write(GetZ());
    }

    public override void Describe(StringBuilder buffer)
    {
        // The base description comes first, followed by one labelled line per coordinate.
        base.Describe(buffer);
        buffer.AppendLine(ResourceStrings.ResolveString(1898318173) + GetX());
        buffer.AppendLine(ResourceStrings.ResolveString(1898318158) + GetY());
        buffer.AppendLine(ResourceStrings.ResolveString(1898318207) + GetZ());
    }
}
