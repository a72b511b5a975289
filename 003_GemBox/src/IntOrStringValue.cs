/*
 * Holds a value that is either an integer or a string, never both, because each setter stores its
 * value and clears the other field. ParseValue takes the integer form when the text parses through
 * CultureFormatter with the current culture, and otherwise keeps the text. FormatValue and ToText
 * render whichever form is set, while copying, equality and hashing cover both fields.
 */
using System.Globalization;

internal sealed class IntOrStringValue : EquatableBase<IntOrStringValue> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int? numberValue;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string textValue;

    public IntOrStringValue() { }

    private IntOrStringValue(IntOrStringValue other) {
        numberValue = other.numberValue;
        textValue = other.textValue;
    }

    public int? GetNumberValue() => numberValue;

    public void SetNumberValue(int? value) {
        this.SetField(ref numberValue, value);

        // The other field is cleared directly rather than through SetField, after the new number
        // has been stored.
        textValue = null;
    }

    public string GetTextValue() => textValue;

    public void SetTextValue(string value) {
        this.SetField(ref textValue, value);

        numberValue = default;
    }

    public string FormatValue() {
        string text;

        if (numberValue.HasValue)
            CultureFormatter.TryFormatBuiltIn(numberValue.Value, CultureInfo.CurrentCulture, out text);
        else
            text = textValue;

        // Falls back to a fixed label when the chosen text is null, for example when neither field
        // is set.
        return text ?? StringTable.GetLabel(-535630928);
    }

    public void ParseValue(string formula) {
        int number;

        if (CultureFormatter.TryParseBuiltIn(formula, CultureInfo.CurrentCulture, out number)) {
            SetNumberValue(number);
            return;
        }

        SetTextValue(formula);
    }

    public string ToText(CultureInfo culture) {
        // A null number selects the text path, so a value with neither field set passes a null
        // string to ResolveFormat.
        return numberValue == null ? CultureFormatter.ResolveFormat(textValue, culture) : CultureFormatter.GetBuiltInFormat(numberValue.Value, culture);
    }

    public override IntOrStringValue Copy2() => new IntOrStringValue(this);

    protected override bool EqualsCore(IntOrStringValue other) {
        return numberValue == other.numberValue && textValue == other.textValue;
    }

    protected override void PopulateHashState(ref HashBuilder hash) {
        hash.Add(numberValue.GetHashCode());
        hash.Add(HashCodeExtensions.SafeHashCode(textValue));
    }

    public override string ToString() {
        return EqualityHelpers.FormatPairs(new object[] {
            StringTable.GetLabel(-535163364), numberValue,
            StringTable.GetLabel(-535163381), textValue,
            StringTable.GetLabel(-535163571), FormatValue(),
            StringTable.GetLabel(-535163332), ToText(null)
        });
    }
}
