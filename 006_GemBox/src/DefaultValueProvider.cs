/// <summary>
/// Holds a name fixed at construction plus a settable number and text, and answers the base class's
/// resolve request from those two values alone, leaving every other argument untouched.
/// </summary>
internal sealed class DefaultValueProvider : ModeSettingBase
{
    internal DefaultValueProvider(string name)
    {
        nameValue = name;
    }

    public int GetNumber()
    {
        return numberValue;
    }

    public void SetNumber(int value)
    {
        numberValue = value;
    }

    public string GetText()
    {
        return textValue;
    }

    public void SetText(string value)
    {
        textValue = value;
    }

    public string GetName()
    {
        return nameValue;
    }

    protected override string ResolveValue(bool fill, FormatInfo format, StringCache stringCache, ref ResolveState state, ref string style, ref string picture, ref int hps)
    {
        // The number goes out through the ref hps while the text is the return value, so both must
        // be set before resolving.
        hps = GetNumber();
        return GetText();
    }
}
