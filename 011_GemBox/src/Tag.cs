internal sealed partial class Tag : RecordBase<Tag> {
    public Tag() : base(kkr) {
    }

    /// <summary>
    /// kkr is passed to the base constructor and also set by both factories; kks is written between
    /// the two strings.
    /// </summary>
    static Tag() {
        kkr = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392988431), 22);
        kks = new FieldDescriptors<ushort>.Descriptor(StringTable.ajmi(-392751556), 62);
    }

    public string GetLabel() {
        return kkt;
    }

    public void SetLabel(string value) {
        kkt = value;
    }

    public string GetDescription() {
        return kku;
    }

    public void SetDescription(string value) {
        kku = value;
    }

    /// <summary>
    /// The label is written with a null encoding and the description as UTF-16 (Encoding.Unicode),
    /// with the kks value between them; both calls pass true.
    /// </summary>
    protected override void WriteContent(DataWriter writer) {
        writer.aejf(GetLabel(), (System.Text.Encoding)null, true);
        writer.Write(kks.lkr());
        writer.aejf(GetDescription(), System.Text.Encoding.Unicode, true);
    }

    /// <summary>
    /// The same text becomes both the label and the description.
    /// </summary>
    public static Tag CreateWith(string text) {
        Tag tag = new Tag();
        tag.__na84ad14a81648fd3ca236ced(kkr.lkr());
        tag.SetLabel(text);
        tag.SetDescription(text);
        return tag;
    }

    /// <summary>
    /// Uses empty strings instead of null, so WriteContent always receives non-null label and
    /// description.
    /// </summary>
    public static Tag CreateBlank() {
        Tag tag = new Tag();
        tag.__na84ad14a81648fd3ca236ced(kkr.lkr());
        tag.SetLabel(string.Empty);
        tag.SetDescription(string.Empty);
        return tag;
    }
}
