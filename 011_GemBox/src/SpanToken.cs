/// <summary>
/// A record whose kind field admits 33 or 34. Create sets the kind to the entry at index 1 of
/// kindField.bmtn(), and Clone copies only the current kind into a new token. WriteBody writes just
/// valueField.bmtt() from the static descriptor, so no per-instance state reaches the body.
/// </summary>
internal sealed class SpanToken : TypedBase<SpanToken>
{
    private static readonly FieldDescriptor<ushort>.ArrayDescriptor kindField = new FieldDescriptor<ushort>.ArrayDescriptor(StringTable.bvwc(-1060855130), new ushort[2] { 33, 34 });

    private static readonly FieldDescriptor<uint>.Descriptor valueField = new FieldDescriptor<uint>.Descriptor(StringTable.bvwc(-1061034847), 0u);

    public SpanToken()
        : base(kindField)
    {
    }

    public static SpanToken Create()
    {
        SpanToken token = new SpanToken();
        token.__n592ff25a8c100359db146ec6(kindField.bmtn()[1]);
        return token;
    }

    public override SpanToken Clone()
    {
        SpanToken token = new SpanToken();
        token.__n592ff25a8c100359db146ec6(this.__n4c2562484e7cecb63bc03a2e());
        return token;
    }

    protected override void WriteBody(RecordWriter writer)
    {
        writer.Write(valueField.bmtt());
    }
}
