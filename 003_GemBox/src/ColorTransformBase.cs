/// <summary>
/// Base for functions that test a single value: ApplyFilter(row, column, argument) converts the
/// argument through ValueConverter3.acfb at that row and column, uses the exception's error value
/// when conversion throws CodedException, then passes the value to the abstract test and wraps its
/// bool as a BooleanOperand. Nine shared handler instances are created once when the type
/// initializes and exposed as static fields.
/// </summary>
internal abstract class ColorTransformBase : FunctionBase2 {
    protected abstract bool ApplyFilter(Expression value);
    protected ColorTransformBase() { }
    public readonly static CalcFunctionBase HandlerOne = new bgx();
    public readonly static CalcFunctionBase HandlerTwo = new fns();
    public readonly static CalcFunctionBase HandlerThree = new RecordMatcher();
    public readonly static CalcFunctionBase HandlerFour = new ErrorTypeCheck();
    public readonly static CalcFunctionBase HandlerFive = new TypeFilter();
    public readonly static CalcFunctionBase HandlerSix = new ftv();
    public readonly static CalcFunctionBase HandlerSeven = new SentinelMatcher();
    public readonly static CalcFunctionBase HandlerEight = new ium();
    public readonly static CalcFunctionBase HandlerNine = new fan();
    public override Expression ApplyFilter(int row, int column, Expression argument) {
        Expression value;
        try {
            value = ValueConverter3.acfb(argument, row, column);
        } catch (CodedException e) {
            value = e.Error();
        }
        return BooleanOperand.FromBool(ApplyFilter(value));
    }
}
