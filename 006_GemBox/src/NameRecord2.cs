/*
 * Holds two strings written as a record whose type validator is constructed with 28. WriteFields
 * writes the primary string with a null encoding argument, then the value of a second validator
 * constructed with 72, then the secondary string as UTF-16 via Encoding.Unicode. CreateDefault
 * sets the type value and empty strings. Clone copies the type through the odd-named getter and
 * setter and reuses the same string references, which cannot couple the copies because strings are
 * immutable.
 */
using System.Text;

internal sealed class NameRecord2 : RecordBase<NameRecord2>
{
    private string primaryText;
    private string secondaryText;

    public NameRecord2() : base(typeValidator) { }

    private static readonly Validator<ushort>.EqualityValidator typeValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 28);
    private static readonly Validator<ushort>.EqualityValidator separatorValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1864748925), 72);

    public string GetPrimaryText() => this.primaryText;

    public void SetPrimaryText(string value) => this.primaryText = value;

    public string GetSecondaryText() => this.secondaryText;

    public void SetSecondaryText(string value) => this.secondaryText = value;

    public static NameRecord2 CreateDefault()
    {
        var result = new NameRecord2();
        result.__n013a075e5ad1088c0bf3cd33(typeValidator.GetValue());
        result.SetPrimaryText(string.Empty);
        result.SetSecondaryText(string.Empty);
        return result;
    }

    public override NameRecord2 Clone()
    {
        var result = new NameRecord2();
        result.__n013a075e5ad1088c0bf3cd33(this.__n65ce78b65f5dcf62d7076b63());
        result.SetPrimaryText(this.GetPrimaryText());
        result.SetSecondaryText(this.GetSecondaryText());
        return result;
    }

    protected override void WriteFields(PaddedStringWriter a)
    {
        a.WritePaddedString(this.GetPrimaryText(), null, true, false, 1);
        // The value written between the two strings comes from the validator itself rather than a
        // separate constant.
        a.Write(separatorValidator.GetValue());
        a.WritePaddedString(this.GetSecondaryText(), Encoding.Unicode, true, false, 1);
    }
}
