/// <summary>
/// Returns the text given at construction for every value and culture, and FormatInto appends that
/// same text to the builder. LookupValue is handed to one static Formatter built from a fixed
/// label.
/// </summary>
internal sealed class ConstantStringFormatter : ValueFormatter4
{
    private string constantText;

    public ConstantStringFormatter(string text)
    {
        constantText = text;
    }

    public override string Format(object value) => constantText;

    public override string Format(
        object value,
        System.Globalization.CultureInfo culture)
    {
        return constantText;
    }

    public override System.Text.StringBuilder FormatInto(
        object value,
        System.Text.StringBuilder builder,
        System.Globalization.CultureInfo culture)
    {
        return builder.Append(constantText);
    }

    private static Formatter fallbackFormatter = new Formatter(StringTable.GetLabel(-535814367));

    public override object LookupValue(string input, int start)
    {
        return fallbackFormatter.LookupValue(input, start);
    }
}
