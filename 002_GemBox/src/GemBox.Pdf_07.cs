/*
 * Fixed 12-byte header record, read and written in this order: a uint length, two ushort fields, a
 * version fixed at 1, and a ushort kind. The sizes 4 + 2 + 2 + 2 + 2 give the 12 bytes declared in
 * the layout attribute and set as the default length.
 */
using GemBox.Pdf.Objects;
using System.IO;
using System.Text;
#nullable disable
[Layout(Size = 12)]
internal sealed class SizedRecord : StructureBase, IRecordEntry, IBinaryEntry
{
  private uint length;
  private ushort firstField;
  private ushort secondField;
  private BitsPerPixel2 kind;

  public SizedRecord() => this.SetLength(12U);

  public uint GetLength() => this.length;

  public void SetLength(uint structSize) => this.length = structSize;

  public ushort GetFirstField() => this.firstField;

  public void SetFirstField(ushort tableOffset) => this.firstField = tableOffset;

  public ushort GetSecondField() => this.secondField;

  public void SetSecondField(ushort recordCount) => this.secondField = recordCount;

  public ushort GetVersion() => 1;

  public BitsPerPixel2 GetKind() => this.kind;

  public void SetKind(BitsPerPixel2 recordContainerEncoding) => this.kind = recordContainerEncoding;

  public override void Read(BinaryReader reader)
  {
    this.Read(reader, true);
  }

  /// <summary>
  /// Pass false when the caller has already consumed the leading uint. The length then keeps its
  /// current value, which is 12 for a new instance.
  /// </summary>
  public void Read(BinaryReader reader, bool readStructSize)
  {
    if (readStructSize)
      this.SetLength(reader.ReadUInt32());
    this.SetFirstField(reader.ReadUInt16());
    this.SetSecondField(reader.ReadUInt16());
    // The version read from the stream is never stored: any value other than 1 aborts with
    // InvalidFormatException before the kind is read.
    if ((int) reader.ReadUInt16() != (int) this.GetVersion())
      throw new InvalidFormatException("Invalid CMap header: Invalid structure version.");
    this.SetKind((BitsPerPixel2) reader.ReadUInt16());
  }

  public override void Write(BinaryWriter writer)
  {
    // Write always emits the length, even though Read can skip it, so the output is always the
    // full 12 bytes.
    writer.Write(this.GetLength());
    writer.Write(this.GetFirstField());
    writer.Write(this.GetSecondField());
    writer.Write(this.GetVersion());
    writer.Write((ushort) this.GetKind());
  }

  public override void Describe(StringBuilder result)
  {
    base.Describe(result);
    result.AppendLine("StructSize: " + this.GetLength().ToString());
    result.AppendLine("TableOffset: " + this.GetFirstField().ToString());
    result.AppendLine("RecordCount: " + this.GetSecondField().ToString());
    result.AppendLine("StructVersion: " + this.GetVersion().ToString());
    result.AppendLine("RecordContainerEncoding: " + this.GetKind().ToString());
  }
}
