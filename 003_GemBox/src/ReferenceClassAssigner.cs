/*
 * Walks a formula node tree from the root and gives each token an operand class, passing a
 * required class down to the children. The root's class comes from the ReferenceKind set at
 * construction, and ApplyClass then recurses through the tree. Functions whose result and
 * parameters are all ValueClass are handled first. Operators, constants and the Mem and union
 * tokens hand their class on to their children, other functions decide through ApplyFunctionClass,
 * and leaves are settled by GetOperandClass. A forceArray flag travels down the tree, so tokens
 * under an array context become ArrayClass.
 */
using System;
using External.NPOI.SS.Formula.PTG;

internal sealed class ReferenceClassAssigner
{
    private const byte ValueClass = 32;
    private const byte ArrayClass = 64;

    /// <summary>
    /// Set once by the constructor, and read only by ApplyReferenceClass to pick the root class.
    /// </summary>
    private ReferenceKind kind;

    public ReferenceClassAssigner(ReferenceKind referenceKind)
    {
        kind = referenceKind;
    }

    /// <summary>
    /// Starts the recursion with forceArray false. NamedRange and DataValidationList start at class
    /// 0, which lets leaves keep their current class. Any kind not listed throws.
    /// </summary>
    public void ApplyReferenceClass(FormulaNode node)
    {
        byte requiredClass;
        switch (kind)
        {
            case ReferenceKind.Cell:
                requiredClass = ValueClass;
                break;
            case ReferenceKind.Array:
                requiredClass = ArrayClass;
                break;
            case ReferenceKind.NamedRange:
            case ReferenceKind.DataValidationList:
                requiredClass = 0;
                break;
            default:
                throw new Exception(StringTable.GetLabel(-535692003) + kind.ToString() + StringTable.GetLabel(-535691980));
        }

        ApplyClass(node, requiredClass, false);
    }

    private void ApplyClass(FormulaNode node, byte requiredClass, bool forceArray)
    {
        Ptg token = node.arkz();
        FormulaNode[] children = node.arla();
        int i, k;

        // For a function whose result and parameters are all ValueClass, each child gets the
        // parent's class, with 0 widened to ValueClass, and is forced to array when the parent
        // needs ArrayClass. For example, requiredClass 64 sends children class 64 with forceArray
        // true.
        if (IsValueOnlyFunction(token))
        {
            bool isArray = (requiredClass == ArrayClass);
            byte childClass = (requiredClass == 0) ? ValueClass : requiredClass;
            for (i = 0; i < children.Length; i++)
            {
                ApplyClass(children[i], childClass, isArray);
            }

            ApplyValueFunctionClass((AbstractFunctionPtg)token, requiredClass, forceArray);
            return;
        }

        // From here on, an AttrPtg with HasBit16 set is handled as
        // CustomFunctionPtg.DefaultFunction instead of as the attribute token.
        if (IsFlaggedAttribute(token))
        {
            token = CustomFunctionPtg.DefaultFunction;
        }

        // These tokens get no class here. Each child gets the parent's class, with 0 widened to
        // ValueClass, and the same forceArray.
        if (token is OperatorBase2 || token is ConstantPtgBase || token is MemFuncPtg || token is MemPtgGroup || token is UnionPtg)
        {
            byte operandClass = (requiredClass == 0) ? ValueClass : requiredClass;
            for (k = 0; k < children.Length; k++)
            {
                ApplyClass(children[k], operandClass, forceArray);
            }
        }
        else if (token is AbstractFunctionPtg)
        {
            ApplyFunctionClass((AbstractFunctionPtg)token, children, requiredClass, forceArray);
        }
        else if (children.Length != 0)
        {
            // An OperationPtg that has children and reaches this point is left alone, along with
            // its whole subtree. Any other token that has children throws.
            if (token is OperationPtg)
            {
                return;
            }

            throw new InvalidOperationException(StringTable.GetLabel(-535691938));
        }
        else if (!token.__n3f42068f2c34adae834a08a0())
        {
            token.cngl(GetOperandClass(token.cngk(), requiredClass, forceArray));
        }
    }

    private static bool IsFlaggedAttribute(Ptg token)
    {
        return token is AttrPtg && ((AttrPtg)token).HasBit16();
    }

    private static bool IsValueOnlyFunction(Ptg token)
    {
        if (token is AbstractFunctionPtg)
        {
            AbstractFunctionPtg function = (AbstractFunctionPtg)token;
            if (function.__n4902b3df0a077f2766c79305() != ValueClass)
            {
                return false;
            }
            // Every index from the count down to 0 must report ValueClass through cnfe. A single
            // other value rules the function out.
            for (int i = function.__n0b7b7bed0c753675d53c84e2() - 1; i >= 0; i--)
            {
                if (function.cnfe(i) != ValueClass)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// ValueClass becomes ArrayClass when forced, and ArrayClass always stays. Class 0 keeps the
    /// current class unless forced, in which case it gives 0. For example, current 64 with required
    /// 0 and no forcing returns 64.
    /// </summary>
    private byte GetOperandClass(byte currentClass, byte requiredClass, bool forceArray)
    {
        switch (requiredClass)
        {
            case ValueClass:
                if (!forceArray)
                {
                    return ValueClass;
                }
                return ArrayClass;
            case ArrayClass:
                return ArrayClass;
            case 0:
                if (!forceArray)
                {
                    return currentClass;
                }
                return 0;
            default:
                throw new InvalidOperationException(StringTable.GetLabel(-535691914) + requiredClass.ToString() + StringTable.GetLabel(-535621368));
        }
    }

    /// <summary>
    /// Chooses the function's own class from its declared class and the required class, and decides
    /// whether its arguments are forced to array.
    /// </summary>
    private void ApplyFunctionClass(AbstractFunctionPtg function, FormulaNode[] children, byte requiredClass, bool forceArray)
    {
        bool childForceArray;

        byte functionClass = function.__n4902b3df0a077f2766c79305();
        // Under forced array, a ValueClass function becomes ArrayClass and passes the forcing on
        // to its arguments. Class 0 and ArrayClass functions stop the forcing there.
        if (forceArray)
        {
            switch (functionClass)
            {
                case 0:
                    if (requiredClass == 0)
                    {
                        function.cngl(0);
                    }
                    else
                    {
                        function.cngl(ArrayClass);
                    }
                    childForceArray = false;
                    break;
                case ArrayClass:
                    function.cngl(ArrayClass);
                    childForceArray = false;
                    break;
                case ValueClass:
                    function.cngl(ArrayClass);
                    childForceArray = true;
                    break;
                default:
                    throw new InvalidOperationException(StringTable.GetLabel(-535691914) + functionClass.ToString() + StringTable.GetLabel(-535621368));
            }
        }
        else if (functionClass == requiredClass)
        {
            childForceArray = false;
            function.cngl(functionClass);
        }
        else
        {
            switch (requiredClass)
            {
                case ValueClass:
                    function.cngl(ValueClass);
                    childForceArray = false;
                    break;
                // When ArrayClass is required, a class 0 function stays 0. A ValueClass function
                // becomes ArrayClass and forces its arguments to array.
                case ArrayClass:
                    switch (functionClass)
                    {
                        case 0:
                            function.cngl(0);
                            break;
                        case ValueClass:
                            function.cngl(ArrayClass);
                            break;
                        default:
                            throw new InvalidOperationException(StringTable.GetLabel(-535691914) + functionClass.ToString() + StringTable.GetLabel(-535621368));
                    }
                    childForceArray = (functionClass == ValueClass);
                    break;
                // When class 0 is required, a ValueClass or ArrayClass function keeps its declared
                // class.
                case 0:
                    switch (functionClass)
                    {
                        case ValueClass:
                            function.cngl(ValueClass);
                            childForceArray = false;
                            break;
                        case ArrayClass:
                            function.cngl(ArrayClass);
                            childForceArray = false;
                            break;
                        default:
                            throw new InvalidOperationException(StringTable.GetLabel(-535691914) + functionClass.ToString() + StringTable.GetLabel(-535621368));
                    }
                    break;
                default:
                    throw new InvalidOperationException(StringTable.GetLabel(-535691914) + requiredClass.ToString() + StringTable.GetLabel(-535621368));
            }
        }

        // Arguments are matched to parameters by position, so child i is required to take the
        // class that cnfe(i) reports.
        for (int i = 0; i < children.Length; i++)
        {
            FormulaNode child = children[i];
            byte parameterClass = function.cnfe(i);
            ApplyClass(child, parameterClass, childForceArray);
        }
    }

    private void ApplyValueFunctionClass(AbstractFunctionPtg function, byte requiredClass, bool forceArray)
    {
        // When the required class is 0 and there is no forcing, the result falls to ValueClass.
        if (forceArray || requiredClass == ArrayClass)
        {
            function.cngl(ArrayClass);
        }
        else
        {
            function.cngl(ValueClass);
        }
    }
}
