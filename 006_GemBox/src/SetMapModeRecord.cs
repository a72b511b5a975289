/// <summary>
/// A WMF record carrying a map mode. Its type and size are declared in the attribute, and a new
/// instance defaults to anisotropic. The mode is read and written as one unsigned 16-bit value;
/// WriteTo emits it after the base class output, and ReadFrom reads only that value.
/// </summary>
[External.Wmf.WmfRecord(Type = MetafileRecordType.META_SETMAPMODE, Size = 4u)]
internal sealed class SetMapModeRecord : WmfRecord2 {
    private MapMode mapMode;
    public SetMapModeRecord() {
        SetMapMode(MapMode.MM_ANISOTROPIC);
    }
    public MapMode GetMapMode() {
        return mapMode;
    }
    public void SetMapMode(MapMode value) {
        mapMode = value;
    }
    public override void ReadFrom(System.IO.BinaryReader reader) {
        SetMapMode((MapMode)reader.ReadUInt16());
    }
    public override void WriteTo(System.IO.BinaryWriter writer) {
        base.WriteTo(writer);
        writer.Write((ushort)GetMapMode());
    }
    protected override void AppendDetails(System.Text.StringBuilder builder) {
        base.AppendDetails(builder);
        // Shows the mode both as its number and as its enum name.
        builder.AppendFormat(ResourceStrings.GetString(-1865300174), (ushort)GetMapMode(), GetMapMode().ToString()).AppendLine();
    }
}
