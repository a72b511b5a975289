/// <summary>
/// Keyed record holding two strings, written as the first text, a fixed separator value and then
/// the second text. CreateDefault and Clone each build a fresh instance and fill the key and both
/// texts through the setters. WriteBody emits them in that order, so anything reading this record
/// must expect the same sequence.
/// </summary>
internal sealed class LocalizedText3 : KeyedRecord<LocalizedText3>
{
    private string firstText;

    private string secondText;

    public LocalizedText3() : base(KeyConstraint)
    {
    }

    /// <summary>
    /// The key must equal this constraint's fixed value; CreateDefault stamps that same value.
    /// </summary>
    private static readonly Constraint<ushort>.EqualsConstraint KeyConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 26);

    private static readonly Constraint<ushort>.EqualsConstraint SeparatorConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535150832), 50);

    public string GetFirstText()
    {
        return firstText;
    }

    public void SetFirstText(string value)
    {
        firstText = value;
    }

    public string GetSecondText()
    {
        return secondText;
    }

    public void SetSecondText(string value)
    {
        secondText = value;
    }

    public static LocalizedText3 CreateDefault()
    {
        LocalizedText3 text = new LocalizedText3();

        text.SetKey(KeyConstraint.GetValue());

        text.SetFirstText(string.Empty);

        text.SetSecondText(string.Empty);

        return text;
    }

    public override LocalizedText3 Clone()
    {
        LocalizedText3 copy = new LocalizedText3();

        copy.SetKey(GetKey());

        copy.SetFirstText(GetFirstText());

        copy.SetSecondText(GetSecondText());

        return copy;
    }

    protected override void WriteBody(BinaryStringWriter writer)
    {
        writer.WriteString(GetFirstText(), null, true, false, 1);

        writer.Write(SeparatorConstraint.GetValue());

        // Only the second text gets an explicit UTF-16 encoding; the first passes null and leaves
        // the choice to the writer.
        writer.WriteString(GetSecondText(), System.Text.Encoding.Unicode, true, false, 1);
    }
}
