/// <summary>
/// Evaluates formula operation tokens by finding the calculation registered for each token.
/// Operator tokens are registered once, as shared instances, in a static hashtable that maps each
/// one to its calculation. Function tokens fall through to lookup by their function index, and two
/// of those indexes go to handlers that receive the whole evaluation context. Any token matched by
/// neither path raises an exception naming its type.
/// </summary>
internal sealed class PtgDispatcher
{
    private PtgDispatcher()
    {
    }

    private static System.Type[] ptgTypes = new System.Type[]
    {
        typeof(External.NPOI.SS.Formula.PTG.Ptg)
    };

    /// <summary>
    /// Built in the static initializer, so every lookup in Evaluate sees the tokens registered in
    /// CreateHandlers.
    /// </summary>
    private static System.Collections.Hashtable handlers = CreateHandlers();

    private static System.Collections.Hashtable CreateHandlers()
    {
        System.Collections.Hashtable table = new System.Collections.Hashtable(32);

        Register(table, PairFormatter2.Instance, ResultKindA.Equal);

        Register(table, PairFormatter.Instance, ResultKindA.GreaterOrEqual);

        Register(table, GreaterThanPtg.Instance, ResultKindA.GreaterThan);

        Register(table, ConcatOperator.Instance, ResultKindA.LessOrEqual);

        Register(table, GenericTypeSyntax.Instance, ResultKindA.NotEqual);

        Register(table, LessOperator.Instance, ResultKindA.LessThan);

        Register(table, AmpersandOperator.Instance, ResultKindB.Concat);

        Register(table, AddPtg.Instance, BinaryArithmeticFunction.Sum);

        Register(table, DividePtg.Instance, BinaryArithmeticFunction.Difference);

        Register(table, MultiplyOperator.Instance, BinaryArithmeticFunction.Product);

        Register(table, ListOperator.Instance, ResultKindD.Instance);

        Register(table, PowerOperator.Instance, BinaryArithmeticFunction.Quotient);

        Register(table, RangeTextFormatter.Instance, BinaryArithmeticFunction.Power);

        Register(table, DashFormatter.Instance, NegateOperator.Instance);

        Register(table, SubtractOperator.Instance, NumericValueFunction.Instance);

        Register(table, RangeOperatorPtg.Instance, RangeHullFunction.Instance);

        Register(table, IntersectionPtg.Instance, ResultKindH.Instance);

        return table;
    }

    private static void Register(System.Collections.Hashtable table, External.NPOI.SS.Formula.PTG.OperationPtg ptg, CalcFunctionBase function)
    {
        System.Reflection.ConstructorInfo[] constructors = ptg.GetType().GetConstructors();
        
        // GetConstructors without binding flags returns only public constructors, so this throws
        // whenever the token type has any public constructor; a type with none passes.
        if(constructors.Length > 1 || constructors.Length != 0 && !constructors[0].IsPrivate)
        {
            throw new System.Exception(StringTable.GetLabel(-535691283) + ptg.GetType().Name + StringTable.GetLabel(-535691505));
        }
        
        // The table is keyed by the token object; registering an equal key again would replace the
        // earlier calculation.
        table[(object)ptg] = (object)function;
    }

    public static Expression Evaluate(External.NPOI.SS.Formula.PTG.OperationPtg ptg, Expression[] args, EvalContext context)
    {
        if(ptg == null)
        {
            throw new System.ArgumentException(StringTable.GetLabel(-535713509));
        }
        
        CalcFunctionBase function = handlers[(object)ptg] as CalcFunctionBase;
        
        if(function != null)
        {
            // Table calculations receive the row and column instead of the context, with the
            // column narrowed to short here.
            return function.Evaluate(args, context.GetRowIndex(), (short)context.GetColumnIndex());
        }
        
        if((object)ptg is External.NPOI.SS.Formula.PTG.AbstractFunctionPtg)
        {
            int functionIndex = ((External.NPOI.SS.Formula.PTG.AbstractFunctionPtg)(object)ptg).GetFunctionIndex();
            
            switch(functionIndex)
            {
                // Indexes 148 and 255 are evaluated with the whole context; every other index is
                // resolved through HandlerRegistry with only the row and column.
                case 148:
                {
                    return IndirectFunction.Instance.Evaluate(args, context);
                }
                
                case 255:
                {
                    return UserDefinedFunction.Instance.Evaluate(args, context);
                }
                
                default:
                {
                    return HandlerRegistry.GetHandler(functionIndex).Execute(args, context.GetRowIndex(), context.GetColumnIndex());
                }
            }
        }
        
        throw new System.Exception(string.Concat(StringTable.GetLabel(-535713445), ptg.GetType().Name, StringTable.GetLabel(-535621368)));
    }
}
