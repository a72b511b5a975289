/// <summary>
/// Fixed-size block of three Vertex3 sections that starts with a fresh Vertex3 in each. It writes
/// the sections in the order first, second, third, and describes each under its own label line
/// after the base description.
/// </summary>
[Layout(Size = 36)]
internal sealed class TripleSectionBlock : StructureBase {
    private Vertex3 firstSection;
    private Vertex3 secondSection;
    private Vertex3 thirdSection;
    public TripleSectionBlock() {
        // Each section gets its own new Vertex3, so on a fresh block every getter returns a
        // non-null instance not shared with another section.
        SetFirstSection(new Vertex3());
        SetSecondSection(new Vertex3());
        SetThirdSection(new Vertex3());
    }
    public Vertex3 GetFirstSection() {
        return firstSection;
    }
    public void SetFirstSection(Vertex3 value) {
        firstSection = value;
    }
    public Vertex3 GetSecondSection() {
        return secondSection;
    }
    public void SetSecondSection(Vertex3 value) {
        secondSection = value;
    }
    public Vertex3 GetThirdSection() {
        return thirdSection;
    }
    public void SetThirdSection(Vertex3 value) {
        thirdSection = value;
    }
    public override void Write(System.IO.BinaryWriter writer) {
        // Writes only the three sections and nothing from the base class.
        BinaryWriterExtensions.WriteItem<Vertex3>(writer, GetFirstSection());
        BinaryWriterExtensions.WriteItem<Vertex3>(writer, GetSecondSection());
        BinaryWriterExtensions.WriteItem<Vertex3>(writer, GetThirdSection());
    }
    public override void Describe(System.Text.StringBuilder builder) {
        base.Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898318184));
        GetFirstSection().Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898318235));
        GetSecondSection().Describe(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898318208));
        GetThirdSection().Describe(builder);
    }
}
