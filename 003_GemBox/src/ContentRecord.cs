/*
 * Record with id 355 that carries one string, read from a BinaryRecordReader when loaded and
 * written back as a single string when processed.
 */
using System.Runtime.CompilerServices;

internal sealed class ContentRecord : RecordBase4
  {
    private string _text;

    public ContentRecord(BinaryRecordReader reader)
    {
      SetText(reader.ReadString());
    }

    public ContentRecord()
    {
    }

    public override int GetRecordId() => 355;

    public string GetText() => _text;

    public void SetText(string text) => _text = text;

    protected override void ProcessRecord(BinaryBitWriter writer)
    {
      writer.WriteString(GetText());
    }
  }
