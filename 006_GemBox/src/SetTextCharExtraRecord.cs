/*
 * Represents a WMF text-character-extra record that carries one 16-bit value. ReadFrom reads only
 * that value, while WriteTo writes the base part first and then the value. The attribute records
 * the record type and a size of 4.
 */
using System;
using System.IO;
using System.Text;

#pragma warning disable 0436

[External.Wmf.WmfRecord(Type = MetafileRecordType.META_SETTEXTCHAREXTRA, Size = 4u)]
internal sealed class SetTextCharExtraRecord : WmfRecord2
{
  ushort textCharExtra;
  public SetTextCharExtraRecord()
  {
  }

  public ushort GetTextCharExtra()
  {
    return this.textCharExtra;
  }

  public void SetTextCharExtra
  (ushort value)
  {
    this.textCharExtra = value;
  }

  public override void ReadFrom
  (BinaryReader reader)
  {
    this.SetTextCharExtra
    (reader.ReadUInt16());
  }

  public override void WriteTo
  (BinaryWriter writer)
  {
    base.WriteTo(writer);
    writer.Write
    (this.GetTextCharExtra());
  }

  protected override void AppendDetails
  (StringBuilder builder)
  {
    base.AppendDetails(builder);
    // Appends after the base details, so the value appears as the last line of the dump.
    builder.AppendLine("Extra Pixels: "+this.GetTextCharExtra().ToString());
  }
}
