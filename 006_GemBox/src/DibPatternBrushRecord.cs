/// <summary>
/// Represents a WMF META_DIBCREATEPATTERNBRUSH record that holds a brush style, a hatch and a
/// bitmap payload. WriteTo sets the variable byte length and then writes the base record, the style
/// and hatch as 16-bit values, and finally the bitmap. AppendDetails adds the same three values to
/// a text dump. Drawing passes a fixed PenColor value to the context and does not use the payload.
/// </summary>
[External.Wmf.WmfRecord(Type = MetafileRecordType.META_DIBCREATEPATTERNBRUSH, SizeIsVariable = true)]
internal sealed class DibPatternBrushRecord : WmfRecord2 {
    private BrushStyle style;

    private BrushHatch hatch;

    private BitmapImage payload;

    public DibPatternBrushRecord() {
    }

    public BrushStyle GetStyle() {
        return style;
    }

    public void SetStyle(BrushStyle value) {
        style = value;
    }

    public BrushHatch GetHatch() {
        return hatch;
    }

    public void SetHatch(BrushHatch value) {
        hatch = value;
    }

    public BitmapImage GetPayload() {
        return payload;
    }

    public void SetPayload(BitmapImage value) {
        payload = value;
    }

    public override void WriteTo(System.IO.BinaryWriter writer) {
        // The length must be set before base.WriteTo is called. A 100-byte payload gives 110. A
        // null payload throws here.
        SetByteLength((uint)(10 + GetPayload().GetSize()));
        base.WriteTo(writer);
        writer.Write((ushort)GetStyle());
        writer.Write((ushort)GetHatch());
        BinaryWriterExtensions.WriteItem<BitmapImage>(writer, GetPayload());
    }

    protected override void AppendDetails(System.Text.StringBuilder builder) {
        base.AppendDetails(builder);
        builder.AppendLine(ResourceStrings.GetString(-1865298792) + GetStyle().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865298806) + GetHatch().ToString());
        builder.AppendLine(ResourceStrings.GetString(-1865298381) + GetPayload().GetLabel());
    }

    public override void __nff746b11ce04fafd0e72961b(DrawContext context) {
        context.cwwp<ColorValue2>(PenColor.bnpb);
    }
}
