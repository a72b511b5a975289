/*
 * Base for WMF records. The constructor reads the WmfRecordAttribute on the runtime type to set
 * the record type and, unless SizeIsVariable is set, a fixed size. Sizes are kept in 16-bit words
 * and exposed in bytes as twice that. Write emits a header of the size as a 4-byte uint and the
 * type as a 2-byte value, and subclasses write their fields after calling it. Describe builds the
 * text behind GetKey and ToString, and overrides append to it.
 */
using External.Wmf;
using System;
using System.IO;
using System.Reflection;
using System.Text;


internal abstract class WmfRecord2 : IBinarySerializable
{
  private uint size;
  private WmfRecordType recordType;

  public WmfRecord2()
  {
    WmfRecordAttribute customAttribute = Attribute.GetCustomAttribute((MemberInfo) this.GetType(), typeof (WmfRecordAttribute)) as WmfRecordAttribute;
    // A subclass without the attribute keeps its type and size at their defaults.
    if (customAttribute == null)
      return;
    this.SetRecordType(customAttribute.Type);
    if (customAttribute.SizeIsVariable)
      return;
    this.SetSize(customAttribute.Size);
  }

  public uint GetSize() => this.size;

  public void SetSize(uint value) => this.size = value;

  public uint GetByteSize() => this.GetSize() * 2U;

  /// <summary>
  /// Halving drops an odd byte: 11 bytes gives 5 words, which read back as 10 bytes.
  /// </summary>
  public void SetByteSize(uint value) => this.SetSize(value / 2U);

  public WmfRecordType GetRecordType() => this.recordType;

  public void SetRecordType(WmfRecordType value) => this.recordType = value;

  /// <inheritdoc />
  public override string ToString()
  {
    string description = this.GetKey();
    if (description == null)
      description = this.GetRecordType().ToString();
    return description;
  }

  public virtual void Read(BinaryReader reader)
  {
    if (this.GetByteSize() - 6U <= 0U)
      return;
    reader.BaseStream.Seek(0L, SeekOrigin.Current);
  }

  /// <exception cref="T:InvalidFormatException2"><para>The record size is smaller than three words.</para></exception>
  public virtual void Write(BinaryWriter writer)
  {
    // The header alone takes 6 bytes, so a record of fewer than 3 words cannot hold it.
    if (this.GetSize() < 3U)
      throw new InvalidFormatException2(StringTable.GetLabel(-535789210) + this.GetType()?.ToString());
    writer.Write(this.GetSize());
    writer.Write((ushort) this.GetRecordType());
  }

  public string GetKey()
  {
    StringBuilder builder = new StringBuilder();
    this.Describe(builder);
    return builder.ToString();
  }

  protected virtual void Describe(StringBuilder builder)
  {
    // Writes three lines: the type name, the size in words and bytes, and the record type as a
    // number and a name.
    builder.AppendFormat(StringTable.GetLabel(-535789394), (object) this.GetType().Name).AppendLine();
    builder.AppendFormat(StringTable.GetLabel(-535789349), (object) this.GetSize(), (object) this.GetByteSize()).AppendLine();
    builder.AppendFormat(StringTable.GetLabel(-535789369), (object) (ushort) this.GetRecordType(), (object) this.GetRecordType().ToString()).AppendLine();
  }

  public virtual void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd target)
  {
  }
}
