/// <summary>
/// Wraps an integer error code. FromCode hands out one shared instance for each of seven known
/// codes and a new instance for any other code, and GetDescription takes its text from NPOI's
/// HSSFErrorConstants when that class accepts the code.
/// </summary>
internal sealed class StringFormattable {

    #region Constructors

    private StringFormattable(int code) {
        this.code = code;
    }

    #endregion


    #region Static methods

    private static readonly StringFormattable nullError = new StringFormattable(0);
    private static readonly StringFormattable divisionByZero = new StringFormattable(7);
    private static readonly StringFormattable valueError = new StringFormattable(15);
    private static readonly StringFormattable referenceError = new StringFormattable(23);
    private static readonly StringFormattable nameError = new StringFormattable(29);
    private static readonly StringFormattable numberError = new StringFormattable(36);
    private static readonly StringFormattable notAvailable = new StringFormattable(42);

    #endregion


    #region Methods

    public int GetCode() {
        return code;
    }

    public string GetDescription() {
        if (External.NPOI.HSSF.UserModel.HSSFErrorConstants.IsValidCode(code))
            return External.NPOI.HSSF.UserModel.HSSFErrorConstants.GetText(code);

        // An unrecognised code gets its number placed between two fixed labels.
        return StringTable.GetLabel(-535701398) + code.ToString() + StringTable.GetLabel(-535621368);
    }

    public static StringFormattable FromCode(int code) {
        // Known codes always return the same object, so reference comparison works for them; an
        // unknown code is reported on standard error and gets a fresh instance on every call.
        switch (code) {
            case 0: return nullError;
            case 7: return divisionByZero;
            case 15: return valueError;
            case 23: return referenceError;
            case 29: return nameError;
            case 36: return numberError;
            case 42: return notAvailable;
            default:
                System.Console.Error.WriteLine(StringTable.GetLabel(-535700587) + code.ToString() + StringTable.GetLabel(-535621368));
                return new StringFormattable(code);
        }
    }

    public override string ToString() {
        var builder = new System.Text.StringBuilder(64);
        // Output is the type name, a label, the description and a closing bracket.
        builder.Append(GetType().Name).Append(StringTable.GetLabel(-535622967));
        builder.Append(GetDescription());

        builder.Append(']');
        return builder.ToString();
    }

    #endregion


    #region Instance fields

    /// <summary>
    /// Set only by the constructor.
    /// </summary>
    private int code;

    #endregion
}
