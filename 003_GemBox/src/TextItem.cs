/// <summary>
/// Record whose key is constrained to equal 51; the body is a 32-bit length followed by the text.
/// </summary>
internal sealed class TextItem : KeyedRecord<TextItem>, fep {

    private static readonly Constraint<ushort>.EqualsConstraint KeyConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 51);

    private string text;

    public TextItem() : base(KeyConstraint) {
    }

    public string GetText() {
        return this.text;
    }

    public void SetText(string value){
        this.text = value;
    }

    /// <summary>
    /// The length read first bounds how much text is read, so reading must stay in this order.
    /// </summary>
    protected override void __nb82ca27ffcec3a43f69eee99(Reader reader) {
        uint length = reader.ReadUInt32();

        this.SetText(
            reader.cghh(length, null, 1));
    }

    protected override void WriteBody(BinaryStringWriter writer){
        writer.agrt(this.GetText(), null, true, false, 1);
    }

    /// <summary>
    /// Copies the key as well as the text so the clone passes the same key constraint.
    /// </summary>
    public override TextItem Clone() {
        var result = new TextItem();
        result.__ndccf301c81e3155bfbf81659(this.GetKey());
        result.SetText(this.GetText());
        return result;
    }
}
