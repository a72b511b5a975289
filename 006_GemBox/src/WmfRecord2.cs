/*
 * Base for WMF records that keeps the record size in 16-bit words along with the record type. Both
 * are filled at construction from a WmfRecordAttribute on the concrete subclass. WriteTo emits the
 * size-and-type header, and subclasses extend the text description through AppendDetails.
 */
using System;
using System.IO;
using System.Text;
using External.Wmf;

internal abstract class WmfRecord2 : IBinarySerializable
{
    uint size;
    MetafileRecordType type;

    public WmfRecord2()
    {
        var recordAttribute = Attribute.GetCustomAttribute(GetType(), typeof(WmfRecordAttribute)) as WmfRecordAttribute;
        if (recordAttribute != null)
        {
            SetRecordType(recordAttribute.Type);
            // A record marked with variable size keeps size 0 until SetSize or SetByteLength is
            // called, and WriteTo requires a size of at least 3.
            if (!recordAttribute.SizeIsVariable)
                SetSize(recordAttribute.Size);
        }
    }

    public uint GetSize()
    {
        return this.size;
    }

    public void SetSize(uint value)
    {
        this.size = value;
    }

    public uint GetByteLength()
    {
        return this.GetSize() * 2u;
    }

    public void SetByteLength(uint value)
    {
        // Byte lengths are halved with integer division, so an odd length such as 7 becomes 3
        // words and reads back as 6 bytes.
        this.SetSize(value / 2u);
    }

    public MetafileRecordType GetRecordType()
    {
        return this.type;
    }

    public void SetRecordType(MetafileRecordType value)
    {
        this.type = value;
    }

    public override string ToString()
    {
        return this.GetLabel() ?? this.GetRecordType().ToString();
    }

    public virtual void ReadFrom(BinaryReader reader)
    {
        if ((GetByteLength() - 6u) > 0u)
            reader.BaseStream.Seek(0, SeekOrigin.Current);
    }

    public virtual void WriteTo(BinaryWriter writer)
    {
        // The header written below is a 4-byte size and a 2-byte type, 6 bytes or 3 words in all,
        // so a size under 3 cannot cover even the header.
        if (this.GetSize() < 3)
            throw new FontFormatException(ResourceStrings.GetString(-1865298117) + this.GetType());

        writer.Write(this.GetSize());
        writer.Write((ushort)this.GetRecordType());
    }

    #region ToString

    public string GetLabel()
    {
        var builder = new StringBuilder();
        AppendDetails(builder);
        return builder.ToString();
    }

    protected virtual void AppendDetails(StringBuilder builder)
    {
        builder.AppendFormat(ResourceStrings.GetString(-1865298061), this.GetType().Name).AppendLine();
        builder.AppendFormat(ResourceStrings.GetString(-1865298074), this.GetSize(), this.GetByteLength()).AppendLine();
        builder.AppendFormat(ResourceStrings.GetString(-1865298086), (ushort)this.GetRecordType(), this.GetRecordType().ToString()).AppendLine();
    }

    #endregion

    public virtual void ConvertTo(DrawContext context) { }
}
