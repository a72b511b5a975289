/// <summary>
/// Serves as the base for numeric formula functions. A subclass computes a double in Evaluate, and
/// Invoke turns it into a NumberValue, or into the error a thrown CodedException carries, which
/// includes ErrorValue.Num for a NaN or infinite result. EvaluateChecked lets subclasses read an
/// argument resolved at the calling cell, rejecting non-finite numbers in the same way. The static
/// fields hold one shared instance of each handler type.
/// </summary>
internal abstract class FormulaFunction : CalcFunctionBase {
    protected abstract double Evaluate(Expression[] arguments, int row, int column);
    #region Fields
    /// <summary>
    /// Holds ln 10 (about 2.302585), computed once when the class is initialized.
    /// </summary>
    public static readonly double Ln10 = System.Math.Log(10);
    /// <summary>
    /// Each handler is created once at type initialization and shared by every caller, so any state
    /// a handler keeps is shared across calls.
    /// </summary>
    public static readonly CalcFunctionBase Handler01 = new MathFunction01();
    public static readonly CalcFunctionBase Handler02 = new MathFunction02();
    public static readonly CalcFunctionBase Handler03 = new CosineFunction();
    public static readonly CalcFunctionBase Handler04 = new MathFunction04();
    public static readonly CalcFunctionBase Handler05 = new UnaryRealFunction();
    public static readonly CalcFunctionBase Handler06 = new MathFunction06();
    public static readonly CalcFunctionBase Handler07 = new RealFunction();
    public static readonly CalcFunctionBase Handler08 = new SineFunction();
    public static readonly CalcFunctionBase Handler09 = new ScalarFunction2();
    public static readonly CalcFunctionBase Handler10 = new MathFunction10();
    public static readonly CalcFunctionBase Handler11 = new MathFunction11();
    public static readonly CalcFunctionBase Handler12 = new ArcTangentFunction();
    public static readonly CalcFunctionBase Handler13 = new ScalarFunction();
    public static readonly CalcFunctionBase Handler14 = new Atan2Function();
    public static readonly CalcFunctionBase Handler15 = new MathFunction15();
    public static readonly CalcFunctionBase Handler16 = new MathFunction16();
    public static readonly CalcFunctionBase Handler17 = new ExponentialFunction();
    public static readonly CalcFunctionBase Handler18 = new MathFunction18();
    public static readonly CalcFunctionBase Handler19 = new MathFunction19();
    public static readonly CalcFunctionBase Handler20 = new NaturalLogFunction();
    public static readonly CalcFunctionBase Handler21 = new MathFunction21();
    public static readonly CalcFunctionBase Handler22 = new MathFunction22();
    public static readonly CalcFunctionBase Handler23 = new ScalarEvaluator();
    public static readonly CalcFunctionBase Handler24 = new MathFunction24();
    public static readonly CalcFunctionBase Handler25 = new MathFunction25();
    public static readonly CalcFunctionBase Handler26 = new MathFunction26();
    public static readonly CalcFunctionBase Handler27 = new DivideOperator();
    public static readonly CalcFunctionBase Handler28 = new MathFunction28();
    public static readonly CalcFunctionBase Handler29 = new PowerFunction();
    public static readonly CalcFunctionBase Handler30 = new TruncateFunction();
    public static readonly CalcFunctionBase Handler31 = new MathFunction31();
    public static readonly CalcFunctionBase Handler32 = new MathFunction32();
    public static readonly CalcFunctionBase Handler33 = new MathFunction33();
    public static readonly CalcFunctionBase Handler34 = new MathFunction34();
    public static readonly CalcFunctionBase Handler35 = new PoissonFunction();
    #endregion
    #region Methods
    /// <summary>
    /// Resolves the argument for the given cell, converts it to a number and applies the finiteness
    /// check, so non-finite input fails before any arithmetic on it runs.
    /// </summary>
    public static double EvaluateChecked(Expression argument, int row, int column) {
        double value = ValueConverter3.ToNumber(ValueConverter3.Resolve(argument, row, column));
        EnsureFinite(value);
        return value;
    }
    public static void EnsureFinite(double value) {
        // NaN and both infinities are rejected; every finite value, including zero and negatives,
        // passes.
        if (double.IsNaN(value) || double.IsInfinity(value))
            throw new CodedException(ErrorValue.Num);
    }
    #endregion
    #region CalcFunctionBase Members
    /// <summary>
    /// Argument checks and the result check both throw CodedException, and the single catch turns
    /// either one into the error it carries. For example, a result of double.PositiveInfinity
    /// becomes ErrorValue.Num rather than a number. Other exception types are not caught here.
    /// </summary>
    public Expression Invoke(Expression[] arguments, int row, int column) {
        double result = default(double);

        try {
            result = Evaluate(arguments, row, column);
            EnsureFinite(result);
        } catch (CodedException exception) {
            return exception.Error();
        }

        return new NumberValue(result);
    }
    #endregion
}
