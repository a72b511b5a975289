/// <summary>
/// Spreadsheet function that rounds its first argument to the nearest multiple of its second,
/// returning errors as values instead of throwing them.
/// </summary>
internal sealed class MultipleRoundFunction : IImageMixer {

    #region Constructors

    private MultipleRoundFunction(){ }

    #endregion


    #region Instance fields

    public static IImageMixer Instance = new MultipleRoundFunction();

    #endregion


    #region Methods

    public Expression Evaluate(Expression[] args, EvalContext context) {
        if (args.Length != 2)
            return ErrorValue.umv;

        try {
            double number = ValueConverter3.ToDouble(ValueConverter3.EvaluateValue(args[0], context.GetRowIndex(), context.GetColumnIndex()));
            double multiple = ValueConverter3.ToDouble(ValueConverter3.EvaluateValue(args[1], context.GetRowIndex(), context.GetColumnIndex()));

            double result;
            // A zero multiple returns 0 rather than dividing by zero.
            if(multiple == 0) {
                result = 0;
            } else  {
                // MROUND only works when A1 and A2 are both positive or both negative. If the multiplier
                // and significance are of opposite sign, a NUM
                // http://office.microsoft.com/en-us/excel-help/mround-HP005209129.aspx
                if (number * multiple < 0)
                    throw new CodedException(ErrorValue.umy);
                // Halves round away from zero: 7.5 with multiple 5 gives 1.5, then 2, then 10, and
                // -7.5 with -5 gives -10.
                result = multiple * System.Math.Round(number / multiple, System.MidpointRounding.AwayFromZero);
            }
            
            FormulaFunction.EnsureFinite(result);
            return new NumberValue(result);
        } catch (CodedException ex) {
            return ex.Error();
        }
    }

    #endregion
}
