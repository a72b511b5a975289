/// <summary>
/// Holds string values reported as ExifDataType.Ascii and takes its text from
/// __n06d97ed39e23cd8443033bed; Clone goes through the private copy constructor.
/// </summary>
internal sealed class AsciiTextAppender : ValueBase<string>
{
    public AsciiTextAppender(ValueSeries<string> values)
        : base(values)
    { }

    public AsciiTextAppender(ValueSource selector)
        : base(selector)
    { }

    private AsciiTextAppender(AsciiTextAppender original)
        : base((CellBase)original)
    { }

    public override ExifDataType __n5c823e16faed35d9e056b4b6() => ExifDataType.Ascii;

    protected override string GetText() => this.__n06d97ed39e23cd8443033bed();

    public override bool TryAppend(object a)
    {
        if (base.TryAppend(a)) return true;

        // This runs only when the base rejects the value: an int is formatted with the invariant
        // culture, so -5 becomes "-5" whatever the current culture.
        if (a is int integer)
        {
            this.__ne0572316f911211fc5152115(integer.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }

        return false;
    }

    public override CloneableValue Clone() => new AsciiTextAppender(this);
}
