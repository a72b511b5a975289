/*
 * Maps each content stream operator to a shared operation info object and runs operations through
 * it, either directly or, for operations read from a stream, after validating their operands.
 * Invalid read operations go to the context's InvalidOperation handler or are thrown as an
 * exception. The CheckOperands family gives operation info classes one set of count and type
 * checks: each returns null when the operands fit and otherwise a PdfInvalidContentOperationInfo
 * naming the problem and the offending index. ToPdfString turns an operator value back into its
 * short operator name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Content.Operations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content;

internal static class PdfContentOperationInfoHelper
{
    /// <summary>
    /// One instance per operator, created once and shared by every execution on every context. BI
    /// is the only entry whose info class name differs from the operator name. The indexer lookups
    /// in Execute and GetInfo throw KeyNotFoundException for an operator missing from this table,
    /// while ExecuteReadOperation uses TryGetValue and reports the miss to its caller instead.
    /// </summary>
    static readonly IDictionary<PdfContentOperator, IPdfContentOperationInfo> dictionary =
        new Dictionary<PdfContentOperator, IPdfContentOperationInfo>()
        {
            // Graphics state (General graphics state)
            { PdfContentOperator.w, new w() },
            { PdfContentOperator.J, new J() },
            { PdfContentOperator.j, new j() },
            { PdfContentOperator.M, new M() },
            { PdfContentOperator.d, new d() },
            { PdfContentOperator.ri, new ri() },
            { PdfContentOperator.i, new i() },
            { PdfContentOperator.gs, new gs() },
            // Graphics state (Special graphics state)
            { PdfContentOperator.q, new q() },
            { PdfContentOperator.Q, new Q() },
            { PdfContentOperator.cm, new cm() },
            // Path construction
            { PdfContentOperator.m, new m() },
            { PdfContentOperator.l, new l() },
            { PdfContentOperator.c, new c() },
            { PdfContentOperator.v, new v() },
            { PdfContentOperator.y, new y() },
            { PdfContentOperator.h, new h() },
            { PdfContentOperator.re, new re() },
            // Path painting
            { PdfContentOperator.S, new S() },
            { PdfContentOperator.s, new s() },
            { PdfContentOperator.f, new f() },
            { PdfContentOperator.F, new F() },
            { PdfContentOperator.f_star, new f_star() },
            { PdfContentOperator.B, new B() },
            { PdfContentOperator.B_star, new B_star() },
            { PdfContentOperator.b, new b() },
            { PdfContentOperator.b_star, new b_star() },
            { PdfContentOperator.n, new n() },
            // Path clipping
            { PdfContentOperator.W, new W() },
            { PdfContentOperator.W_star, new W_star() },
            // Text object
            { PdfContentOperator.BT, new BT() },
            { PdfContentOperator.ET, new ET() },
            // Text state
            { PdfContentOperator.Tc, new Tc() },
            { PdfContentOperator.Tw, new Tw() },
            { PdfContentOperator.Tz, new Tz() },
            { PdfContentOperator.TL, new TL() },
            { PdfContentOperator.Tf, new Tf() },
            { PdfContentOperator.Tr, new Tr() },
            { PdfContentOperator.Ts, new Ts() },
            // Text positioning
            { PdfContentOperator.Td, new Td() },
            { PdfContentOperator.TD, new TD() },
            { PdfContentOperator.Tm, new Tm() },
            { PdfContentOperator.T_star, new T_star() },
            // Text showing
            { PdfContentOperator.Tj, new Tj() },
            { PdfContentOperator._apos, new _apos() },
            { PdfContentOperator._quot, new _quot() },
            { PdfContentOperator.TJ, new TJ() },
            // Type3 font
            { PdfContentOperator.d0, new d0() },
            { PdfContentOperator.d1, new d1() },
            // Color
            { PdfContentOperator.CS, new CS() },
            { PdfContentOperator.cs, new cs() },
            { PdfContentOperator.SC, new SC() },
            { PdfContentOperator.SCN, new SCN() },
            { PdfContentOperator.sc, new sc() },
            { PdfContentOperator.scn, new scn() },
            { PdfContentOperator.G, new G() },
            { PdfContentOperator.g, new g() },
            { PdfContentOperator.RG, new RG() },
            { PdfContentOperator.rg, new rg() },
            { PdfContentOperator.K, new K() },
            { PdfContentOperator.k, new k() },
            // Shading, inline images and XObjects
            { PdfContentOperator.sh, new sh() },
            { PdfContentOperator.BI, new InlineImage() },
            { PdfContentOperator.Do, new Do() },
            // Marked content
            { PdfContentOperator.MP, new MP() },
            { PdfContentOperator.DP, new DP() },
            { PdfContentOperator.BMC, new BMC() },
            { PdfContentOperator.BDC, new BDC() },
            { PdfContentOperator.EMC, new EMC() },
            // Compatibility
            { PdfContentOperator.BX, new BX() },
            { PdfContentOperator.EX, new EX() },
        };

    /// <summary>
    /// Runs the operation without calling Validate, so the caller is responsible for well-formed
    /// operands.
    /// </summary>
    public static void Execute(this IPdfBasicContentContext context, PdfBasicContentOperation operation)
    {
        var operationInfo = dictionary[operation.Operator];
        operationInfo.Execute(operation.Operands, context);
    }

    /// <summary>
    /// Runs operations in sequence order; an exception from one stops the rest, and earlier effects
    /// on the context remain.
    /// </summary>
    public static void Execute(this IPdfBasicContentContext context, IEnumerable<PdfBasicContentOperation> operations)
    {
        foreach (var operation in operations)
        {
            context.Execute(operation);
        }
    }

    /// <summary>
    /// For operators used without operands: the operation info receives null rather than an empty
    /// operand list.
    /// </summary>
    public static void Execute(this IPdfBasicContentContext context, PdfContentOperator @operator)
    {
        var operationInfo = dictionary[@operator];
        operationInfo.Execute(null, context);
    }

    /// <summary>
    /// Returns true whenever the operator is registered, whether its operands were valid or not.
    /// False means the operator is unknown and nothing was run or reported, leaving the handling to
    /// the caller.
    /// </summary>
    public static bool ExecuteReadOperation(this IPdfBasicContentContext context, PdfContentOperator @operator, PdfBasicContentOperandList operands)
    {
        if (dictionary.TryGetValue(@operator, out var info))
        {
            var invalidInfo = info.Validate(operands);
            if (invalidInfo != null)
            {
                // An invalid operation is not executed; it is passed to the context's
                // InvalidOperation handler, and ReportInvalid is passed explicitly so this path
                // never throws.
                context.ExecuteReadInvalidOperation(@operator, operands, invalidInfo,
                    PdfInvalidContentOperationAction.ReportInvalid);
            }
            else
            {
                info.Execute(operands, context);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds an operation from the operator and a clone of the operands. ReportInvalid hands it to
    /// the context, and any other action throws PdfInvalidContentOperationException carrying the
    /// same details.
    /// </summary>
    internal static void ExecuteReadInvalidOperation(this IPdfBasicContentContext context, PdfContentOperator @operator,
        PdfBasicContentOperandList operands, PdfInvalidContentOperationInfo details,
        PdfInvalidContentOperationAction invalidOperationAction = PdfInvalidContentOperationAction.ReportInvalid)
    {
        PdfBasicContentOperation operation = new(@operator, operands.Clone());
        if (invalidOperationAction == PdfInvalidContentOperationAction.ReportInvalid)
        {
            context.InvalidOperation(operation, details);
        }
        else
        {
            throw new PdfInvalidContentOperationException(operation, details);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an operator not in the table.
    /// </summary>
    public static IPdfContentOperationInfo GetInfo(this PdfContentOperator @operator)
    {
        return dictionary[@operator];
    }

    /// <summary>
    /// Treats the operator value as up to three characters packed lowest byte first and stops at
    /// the first zero byte after the first character. For example, 0x6A54 yields 0x54 'T', then
    /// 0x6A 'j', then zero, giving "Tj". Bits above the third byte are ignored.
    /// </summary>
    public static string ToPdfString(this PdfContentOperator @operator)
    {
        int charCode = (int)@operator;

        char ch0 = (char)(charCode & 255);
        charCode >>= 8;
        if (charCode == 0)
            return ch0.ToString();

        char ch1 = (char)(charCode & 255);
        charCode >>= 8;
        if (charCode == 0)
            return ch0.ToString() + ch1.ToString();

        char ch2 = (char)(charCode & 255);
        return ch0.ToString() + ch1.ToString() + ch2.ToString();
    }

    /// <summary>
    /// Validation for operators that take no operands: an empty list is valid, and any operand
    /// produces a count error that expects 0.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperands(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands)
    {
        if (operands.Count == 0)
        {
            return null;
        }

        return info.GetInvalidOperandCountInfo(operands, 0);
    }

    /// <summary>
    /// Requires exactly one operand of the given type. Count is checked before type, so two
    /// operands give a count error even if the first has the right type.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperands(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperandType)
    {
        if (operands.Count == 1)
        {
            if (operands[0].ObjectType == expectedOperandType)
            {
                return null;
            }

            return info.GetInvalidOperandTypeInfo(operands, 0, expectedOperandType);
        }

        return info.GetInvalidOperandCountInfo(operands, 1);
    }

    /// <summary>
    /// Integer is not a separate object type, so this check requires a Number whose IsInteger is
    /// true. On a mismatch the message names "integer" as the expected type.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperandsInteger(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands)
    {
        if (operands.Count == 1)
        {
            if (operands[0].ObjectType == PdfBasicObjectType.Number &&
                ((PdfNumber)operands[0]).IsInteger)
            {
                return null;
            }

            return info.GetInvalidOperandTypeInfo(operands, 0, "integer");
        }

        return info.GetInvalidOperandCountInfo(operands, 1);
    }

    /// <summary>
    /// Checks two operands left to right and reports only the first mismatch. For example, a wrong
    /// type in both slots yields an error for index 0.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperands(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperand0Type,
        PdfBasicObjectType expectedOperand1Type)
    {
        if (operands.Count == 2)
        {
            if (operands[0].ObjectType != expectedOperand0Type)
            {
                return info.GetInvalidOperandTypeInfo(operands, 0, expectedOperand0Type);
            }

            if (operands[1].ObjectType != expectedOperand1Type)
            {
                return info.GetInvalidOperandTypeInfo(operands, 1, expectedOperand1Type);
            }

            return null;
        }

        return info.GetInvalidOperandCountInfo(operands, 2);
    }

    /// <summary>
    /// The second operand may be any type in the PdfValueTypes set, tested with HasType, while the
    /// first must match exactly.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperands(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperand0Type,
        PdfValueTypes expectedOperand1Type)
    {
        if (operands.Count == 2)
        {
            if (operands[0].ObjectType != expectedOperand0Type)
            {
                return info.GetInvalidOperandTypeInfo(operands, 0, expectedOperand0Type);
            }

            if (!expectedOperand1Type.HasType(operands[1].ObjectType))
            {
                return info.GetInvalidOperandTypeInfo(operands, 1, expectedOperand1Type);
            }

            return null;
        }

        return info.GetInvalidOperandCountInfo(operands, 2);
    }

    /// <summary>
    /// Same scheme for three operands: count first, then each index in order, stopping at the first
    /// mismatch.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperands(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperand0Type,
        PdfBasicObjectType expectedOperand1Type,
        PdfBasicObjectType expectedOperand2Type)
    {
        if (operands.Count == 3)
        {
            if (operands[0].ObjectType != expectedOperand0Type)
            {
                return info.GetInvalidOperandTypeInfo(operands, 0, expectedOperand0Type);
            }

            if (operands[1].ObjectType != expectedOperand1Type)
            {
                return info.GetInvalidOperandTypeInfo(operands, 1, expectedOperand1Type);
            }

            if (operands[2].ObjectType != expectedOperand2Type)
            {
                return info.GetInvalidOperandTypeInfo(operands, 2, expectedOperand2Type);
            }

            return null;
        }

        return info.GetInvalidOperandCountInfo(operands, 3);
    }

    /// <summary>
    /// Fixed count, all of one type. For example, with a count of 4 and Number, four numbers pass,
    /// three operands give a count error reporting 3 against 4, and a Name at index 2 gives a type
    /// error for index 2.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperands(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperandType,
        int expectedOperandCount)
    {
        if (operands.Count == expectedOperandCount)
        {
            for (int i = 0; i < operands.Count; i++)
            {
                if (operands[i].ObjectType != expectedOperandType)
                {
                    return info.GetInvalidOperandTypeInfo(operands, i, expectedOperandType);
                }
            }

            return null;
        }

        return info.GetInvalidOperandCountInfo(operands, expectedOperandCount);
    }

    /// <summary>
    /// Variable count of one or more operands, all of the same type. An empty list gets the "at
    /// least one operand" count error.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperandsAll(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperandType)
    {
        if (operands.Count > 0)
        {
            for (int i = 0; i < operands.Count; i++)
            {
                if (operands[i].ObjectType != expectedOperandType)
                {
                    return info.GetInvalidOperandTypeInfo(operands, i, expectedOperandType);
                }
            }

            return null;
        }

        return info.GetInvalidOperandCountInfo();
    }

    /// <summary>
    /// Every operand but the last must be exactly the given type; the last may be that type or any
    /// type in the alternative set. For example, with Number plus an alternative set containing
    /// Name, (Number, Number, Name) passes and (Name, Number) fails at index 0. A bad last operand
    /// is reported against the alternative set only.
    /// </summary>
    internal static PdfInvalidContentOperationInfo? CheckOperandsAll(
        this IPdfContentOperationInfo info,
        PdfBasicContentOperandList operands,
        PdfBasicObjectType expectedOperandType,
        PdfValueTypes expectedAlternativeLastOperandType)
    {
        if (operands.Count > 0)
        {
            for (int i = 0; i < operands.Count - 1; i++)
            {
                if (operands[i].ObjectType != expectedOperandType)
                {
                    return info.GetInvalidOperandTypeInfo(operands, i, expectedOperandType);
                }
            }

            var lastOperandType = operands[operands.Count - 1].ObjectType;
            if (lastOperandType != expectedOperandType && !expectedAlternativeLastOperandType.HasType(lastOperandType))
            {
                return info.GetInvalidOperandTypeInfo(operands, operands.Count - 1,
                    expectedAlternativeLastOperandType);
            }

            return null;
        }

        return info.GetInvalidOperandCountInfo();
    }


    /// <summary>
    /// Count error for the variable-length checks, which state no exact expected count.
    /// </summary>
    private static PdfInvalidContentOperationInfo GetInvalidOperandCountInfo(this IPdfContentOperationInfo info)
    {
        return info.GetInvalidOperandCountInfo("The operation does not have at least one operand.");
    }

    /// <summary>
    /// Uses the single-operand wording when exactly one operand is expected, and otherwise the
    /// general message with the actual and expected counts.
    /// </summary>
    private static PdfInvalidContentOperationInfo GetInvalidOperandCountInfo(
        this IPdfContentOperationInfo info, PdfBasicContentOperandList operands, int expectedOperandCount)
    {
        return info.GetInvalidOperandCountInfo(expectedOperandCount == 1
            ? Messages.NotOneOperand(operands.Count)
            : Messages.InvalidNumberOfOperands(operands.Count, expectedOperandCount));
    }

    /// <summary>
    /// The three overloads differ only in how the expected type is rendered in the message: as an
    /// object type, as a set of value types, or as free text such as "integer".
    /// </summary>
    private static PdfInvalidContentOperationInfo GetInvalidOperandTypeInfo(
        this IPdfContentOperationInfo info, PdfBasicContentOperandList operands, int operandIndex,
        PdfBasicObjectType expectedOperandType)
    {
        return info.GetInvalidOperandTypeInfo(Messages.InvalidOperandType(operandIndex,
            operands[operandIndex].ObjectType.ToPdfString(), expectedOperandType.ToPdfString()), operandIndex);
    }

    private static PdfInvalidContentOperationInfo GetInvalidOperandTypeInfo(
        this IPdfContentOperationInfo info, PdfBasicContentOperandList operands, int operandIndex,
        PdfValueTypes expectedOperandType)
    {
        return info.GetInvalidOperandTypeInfo(Messages.InvalidOperandType(operandIndex,
            operands[operandIndex].ObjectType.ToPdfString(), expectedOperandType.ToPdfString()), operandIndex);
    }

    private static PdfInvalidContentOperationInfo GetInvalidOperandTypeInfo(
        this IPdfContentOperationInfo info, PdfBasicContentOperandList operands, int operandIndex,
        string expectedOperandType)
    {
        return info.GetInvalidOperandTypeInfo(Messages.InvalidOperandType(operandIndex,
            operands[operandIndex].ObjectType.ToPdfString(), expectedOperandType), operandIndex);
    }

    /// <summary>
    /// Count errors carry the InvalidNumberOfOperands code and the info's Page but no operand
    /// index, since no single operand is at fault.
    /// </summary>
    private static PdfInvalidContentOperationInfo GetInvalidOperandCountInfo(this IPdfContentOperationInfo info, string message)
    {
        return new PdfInvalidContentOperationInfo(PdfInvalidContentOperationCode.InvalidNumberOfOperands,
            message, info.Page);
    }

    /// <summary>
    /// Type errors carry the InvalidOperandType code and the index of the offending operand, so the
    /// report can point at it.
    /// </summary>
    private static PdfInvalidContentOperationInfo GetInvalidOperandTypeInfo(
        this IPdfContentOperationInfo info, string message, int operandIndex)
    {
        return new PdfInvalidContentOperationInfo(PdfInvalidContentOperationCode.InvalidOperandType,
            message, operandIndex, info.Page);
    }
}
