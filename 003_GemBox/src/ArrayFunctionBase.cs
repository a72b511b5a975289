/// <summary>
/// Base for numeric calculation functions that work over arrays, also holding one shared static
/// instance of each concrete function so callers reuse those objects instead of building new ones.
/// Wrap puts such a function inside a WrapperFunction, and the nested ArrayEvaluator uses the
/// inherited value collection to turn argument expressions into a plain double array.
/// </summary>
internal abstract class ArrayFunctionBase : NumericFunction {

    #region Constructors

    /// <summary>
    /// Every derived function gets the same two base flags, both false, since this is the only
    /// constructor.
    /// </summary>
    protected ArrayFunctionBase() : base(false, false) {
    }

    #endregion


    #region Static methods

    public static readonly CalcFunctionBase DoubleArrayEvaluatorInstance = new DoubleArrayEvaluator();
    public static readonly CalcFunctionBase BnyInstance = new NonEmptyArrayFunction();
    public static readonly CalcFunctionBase ArrayFunctionInstance = new ArrayFunction();
    public static readonly CalcFunctionBase ClyInstance = new cly();
    public static readonly CalcFunctionBase GawInstance = new AverageFunction2();
    public static readonly CalcFunctionBase LhaInstance = new ArrayFunction2();
    public static readonly CalcFunctionBase ValueAggregatorInstance = new ValueAggregator();
    public static readonly CalcFunctionBase CnvInstance = new cnv();
    public static readonly CalcFunctionBase IzvInstance = new izv();
    public static readonly CalcFunctionBase BleInstance = new ArrayFunction3();
    public static readonly CalcFunctionBase CfaInstance = new cfa();
    public static readonly CalcFunctionBase AtmInstance = new atm();
    public static readonly CalcFunctionBase IvbInstance = new AverageFunction3();
    public static readonly CalcFunctionBase DucInstance = new AverageFunction();
    public static readonly CalcFunctionBase EviInstance = new evi();

    #endregion


    #region Methods

    /// <summary>
    /// The argument must really be an ArrayFunctionBase; any other CalcFunctionBase makes the cast
    /// throw InvalidCastException before a wrapper is built.
    /// </summary>
    public static CalcFunctionBase Wrap(CalcFunctionBase function) {
        return new WrapperFunction((ArrayFunctionBase)function);
    }

    #endregion

    #region Nested types

    internal sealed class ArrayEvaluator : NumericFunction {

        #region Constructors

        public ArrayEvaluator() : base(false, false) {
        }

        #endregion


        #region Static methods

        /// <summary>
        /// One private instance serves every EvaluateArray call, because CollectValues is an
        /// instance method.
        /// </summary>
        private static ArrayEvaluator instance = new ArrayFunctionBase.ArrayEvaluator();

        public static double[] EvaluateArray(Expression[] args) {
            return instance.CollectValues(args);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Only EvaluateArray is used on this class; reducing the values to a single number is not
        /// supported and throws.
        /// </summary>
        protected internal override double Evaluate(double[] values) {
            throw new System.InvalidOperationException(StringTable.GetLabel(-535694053));
        }

        #endregion
    }
    #endregion
}
