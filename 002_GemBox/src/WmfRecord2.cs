using External.Wmf;
using System;
using System.IO;
using System.Text;

/// <summary>
/// Base class for all WMF records
/// </summary>
internal abstract class WmfRecord2 : IBinarySerializable
{
    private uint _size;
    private WmfRecordType _type;

    /// <summary>
    /// The record type and any fixed size come from WmfRecordAttribute on the concrete type.
    /// Variable-size records must set their size later.
    /// </summary>
    public WmfRecord2()
    {
        var attribute = Attribute.GetCustomAttribute(GetType(), typeof(WmfRecordAttribute)) as WmfRecordAttribute;

        if (attribute is not null)
        {
            SetRecordType(attribute.Type);
            if (!attribute.SizeIsVariable)
                SetRecordSize(attribute.Size);
        }
    }

    public uint GetRecordSize()
    {
        return this._size;
    }

    public void SetRecordSize(uint value)
    {
        this._size = value;
    }

    /// <summary>
    /// Record size is counted in 16-bit words, so a size of 3 is 6 bytes.
    /// </summary>
    public uint GetByteLength() => GetRecordSize() * 2;

    /// <summary>
    /// An odd byte length is truncated to the lower word count.
    /// </summary>
    public void SetByteLength(uint value) => SetRecordSize(value / 2);

    public WmfRecordType GetRecordType()
    {
        return this._type;
    }

    public void SetRecordType(WmfRecordType value)
    {
        this._type = value;
    }

    public override string ToString()
    {
        // GetName always returns a non-null string, so the fallback to the record type never
        // applies.
        return this.GetName() ?? this.GetRecordType().ToString();
    }

    #region Read/write

    public virtual void Read(BinaryReader reader)
    {
        // The subtraction is unsigned, so it is also true when the byte length is below 6, by
        // wraparound. The seek is relative to the current position with offset 0.
        if (this.GetByteLength() - 6 > 0)
        {
            // 6 is the sum of 4 bytes in the Size and 2 bytes in the Type
            reader.BaseStream.Seek(0, SeekOrigin.Current);
        }
    }

    public virtual void Write(BinaryWriter writer)
    {
        // Three words cover the 4-byte size plus the 2-byte type written below, so no smaller
        // record can be written.
        if (this.GetRecordSize() < 3)
        {
            throw new InvalidFormatException("WMF record minimal size is 3: " + this.GetType());
        }

        writer.Write(this.GetRecordSize()); //Size is 4 bytes
        writer.Write((ushort)this.GetRecordType()); //Type is 2 bytes
    }

    #endregion

    /// <summary>
    /// A string representation of how the record is stored in WMF file.
    /// (See MS-WMF pdf Appendix A)
    /// </summary>
    public string GetName()
    {
        var sb = new StringBuilder();
        this.AppendDescription(sb);
        return sb.ToString();
    }

    protected virtual void AppendDescription(StringBuilder sb)
    {
        sb.AppendFormat("Record name: {0}", this.GetType().Name).AppendLine();
        sb.AppendFormat("Size: {0} (16-bit WORDs), {1} bytes", this.GetRecordSize(), this.GetByteLength()).AppendLine();
        sb.AppendFormat("Type: {0}, {1}", (ushort)this.GetRecordType(), this.GetRecordType().ToString()).AppendLine();
    }

    #region Playback

    /// <summary>
    /// Plays back the current object record upon the specified context.
    /// </summary>
    public virtual void Playback(DrawingContext2 context)
    {
        //DEFAULT BEHAVIOR - do NOT play back anything
    }

    #endregion Playback
}
