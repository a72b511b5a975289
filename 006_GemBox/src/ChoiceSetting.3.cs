internal abstract partial class ChoiceSetting : cen
{
    protected ChoiceSetting()
    {
    }

    static ChoiceSetting()
    {
        // The empty string is one of the allowed values, so SetSelectedValue accepts it alongside
        // the four other entries.
        AllowedValues = new string[] { string.Empty, crx.abxd(-1743214740), crx.abxd(-1743214760), crx.abxd(-1743214780), crx.abxd(-1743214793) };
    }

    private static bool IsAllowedValue(string value)
    {
        // Array.IndexOf uses string equality, so a value is allowed only on an exact,
        // case-sensitive match with an entry.
        return System.Array.IndexOf<string>(AllowedValues, value) >= 0;
    }

    public string GetSelectedValue() => selectedValue;

    public void SetSelectedValue(string value)
    {
        if (IsAllowedValue(value))
        {
            selectedValue = value;
        }
        else
        {
            // The rejected value is formatted into the message, and selectedValue keeps its
            // earlier value.
            throw new System.ArgumentException(string.Format(crx.abxd(-1743214810), (object)value));
        }
    }

    public string GetFallbackValue() => fallbackValue;

    public void SetFallbackValue(string value)
    {
        // Unlike SetSelectedValue, this makes no check against AllowedValues.
        fallbackValue = value;
    }

    /// <summary>
    /// Each sealed Accept override hands this instance to one visitor method, so subclasses cannot
    /// change how visitors dispatch on it.
    /// </summary>
    public sealed override csy.cta Accept(csy visitor) => visitor.acad(this);

    public sealed override void AcceptWriter(csy visitor, ws writer)
    {
        visitor.acab(writer, this);
    }

    public sealed override double AcceptNumeric(csy visitor) => visitor.acae(this);

    public sealed override bool AcceptEnum(enu visitor) => visitor.alwt(this);
}
