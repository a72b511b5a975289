/*
 * Reads and writes a WMF text color record. Read takes four bytes and turns the first three into
 * the color's channels, with the leading component fixed to byte.MaxValue. Write emits the 6-byte
 * base header, then red, green, blue and a zero byte: 10 bytes in all, matching the attribute size
 * of 5 words.
 */
using External.Wmf;
using System.IO;
using System.Text;


[WmfRecord(Type = WmfRecordType.META_SETTEXTCOLOR, Size = 5)]
internal sealed class SetTextColorRecord : WmfRecord2
{
  private Brush3 color;

  public Brush3 GetColor() => this.color;

  public void SetColor(Brush3 value) => this.color = value;

  public override void Read(BinaryReader reader)
  {
    byte[] numArray = reader.ReadBytes(4);
    this.SetColor(new Brush3((byte) byte.MaxValue, numArray[0], numArray[1], numArray[2]));
  }

  public override void Write(BinaryWriter writer)
  {
    base.Write(writer);
    byte red;
    byte green;
    byte blue;
    this.GetColor().borp(out byte _, out red, out green, out blue);
    writer.Write(red);
    writer.Write(green);
    writer.Write(blue);
    writer.Write((byte) 0);
  }

  protected override void Describe(StringBuilder builder)
  {
    base.Describe(builder);
    builder.AppendLine(StringTable.GetLabel(-535788573) + this.GetColor().ToString());
  }

  public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd target) => target.cxin(this.GetColor());
}
