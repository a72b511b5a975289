internal sealed partial class LabelRecord : dqs
{
    public LabelRecord(string text, bool flag)
    {
        this.text = text;
        ujc(flag);
    }

    public override string ToString()
    {
        // The text is returned through ujd rather than read from the stored text field.
        return ujd();
    }
}
