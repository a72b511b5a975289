/*
 * Formats a numeric value as a block of five characters, a hyphen and a block of four, and parses
 * text back into a long.
 */
using System.Globalization;
using System.Text;

internal sealed class ZipPlusFourFormatter : ValueFormatter4 {
    private ZipPlusFourFormatter() {
    }

    public static ValueFormatter4 Instance = new ZipPlusFourFormatter();

    private static string numberFormat = StringTable.GetLabel(-535809845);

    public override string Format(object value, CultureInfo culture)
    {
        // The value must be a boxed double, or the cast throws InvalidCastException.
        string sVal = ((double)value).ToString(numberFormat, culture);

        StringBuilder sb = new StringBuilder();
        // Taking characters 0 to 4 and 5 to 8 needs at least nine formatted characters, otherwise
        // Append throws ArgumentOutOfRangeException; any characters after the ninth are dropped.
        sb.Append(sVal, 0, 5).Append('-');
        sb.Append(sVal, 5, 4);
        return sb.ToString();
    }

    public override StringBuilder FormatInto(object value, StringBuilder builder, CultureInfo culture)
    {
        return builder.Append(this.Format(value, culture));
    }

    /// <summary>
    /// Parses from fromIndex to the end with the invariant culture and returns a boxed long, not a
    /// double.
    /// </summary>
    public override object LookupValue(string str, int fromIndex){
        return long.Parse(str.Substring(fromIndex), System.Globalization.CultureInfo.InvariantCulture);
    }
}
