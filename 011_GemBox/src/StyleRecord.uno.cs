/*
 * Holds a 4-byte record made of a kind byte, typed as PathPointFlags, and three plain flag bytes.
 * It reads and writes them in that fixed order and lists each one after the base details.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

[Size(Size = 4)]
internal sealed class StyleRecord: WmfRecordBase2
{
    /// <summary>
    /// Read from a single byte, so a stream can only supply PathPointFlags values from 0 to 255.
    /// </summary>
    private PathPointFlags recordKind;
    private byte flagOne = 0;
    private byte flagTwo = 0;
    private byte flagThree = 0;

    public StyleRecord()
    {
    }

    public PathPointFlags GetRecordKind()
    {
        return this.recordKind;
    }
    public void SetRecordKind(PathPointFlags value)
    {
        this.recordKind = value;
    }

    public byte GetFlagOne()
    {
        return this.flagOne;
    }
    public void SetFlagOne(byte value)
    {
        this.flagOne = value;
    }

    public byte GetFlagTwo()
    {
        return this.flagTwo;
    }
    public void SetFlagTwo(byte value)
    {
        this.flagTwo = value;
    }

    public byte GetFlagThree()
    {
        return this.flagThree;
    }
    public void SetFlagThree(byte value)
    {
        this.flagThree = value;
    }

    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
    {
        // Field order must match the writer, since each field is one byte and nothing in the data
        // marks which is which.
        this.SetRecordKind((PathPointFlags)reader.ReadByte());
        this.SetFlagOne(reader.ReadByte());
        this.SetFlagTwo(reader.ReadByte());
        this.SetFlagThree(reader.ReadByte());
    }

    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
    {
        // The kind is narrowed to a byte, so only its low eight bits reach the stream.
        writer.Write((byte)this.GetRecordKind());
        writer.Write(this.GetFlagOne());
        writer.Write(this.GetFlagTwo());
        writer.Write(this.GetFlagThree());
    }

    public override void AppendDetails(StringBuilder builder)
    {
        base.AppendDetails(builder);
        // Uses the enum's ToString, which prints a name when the value has one and the number
        // otherwise.
        builder.AppendLine(StringTable.bvwc(-1060892819) + this.GetRecordKind().ToString());
        builder.AppendLine(StringTable.bvwc(-1060892745) + this.GetFlagOne().ToString());
        builder.AppendLine(StringTable.bvwc(-1060892768) + this.GetFlagTwo().ToString());
        builder.AppendLine(StringTable.bvwc(-1060893101) + this.GetFlagThree().ToString());
    }
}
