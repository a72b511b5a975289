/// <summary>
/// Holds a WMF record with a single 16-bit region mode. Read fills the mode from the reader, Write
/// emits the base record data followed by the mode, and AppendDescription adds a labelled line that
/// shows it.
/// </summary>
[External.Wmf.WmfRecord (Type = WmfRecordType.META_INVERTREGION, Size = 4u)]
sealed class InvertRegionRecord : WmfRecord2 {
  ushort regionMode;
  public InvertRegionRecord () {
  }
  public ushort GetRegionMode () {
    return regionMode;
  }
  public void SetRegionMode (ushort value) {
    regionMode = value;
  }
  public override void Read (System.IO.BinaryReader reader) {
    SetRegionMode (reader.ReadUInt16 ());
  }
  public override void Write (System.IO.BinaryWriter writer) {
    base.Write (writer);
    // Written after base.Write, so the mode comes after whatever the base record writes.
    writer.Write (GetRegionMode ());
  }
  protected override void AppendDescription (System.Text.StringBuilder builder) {
    base.AppendDescription (builder);
    builder.AppendLine (ResourceStrings.ResolveString (1898315980) + GetRegionMode ().ToString ());
  }
}
