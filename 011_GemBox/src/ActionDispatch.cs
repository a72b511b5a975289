/*
 * Routes parsed operands to IPostScriptOperators through two delegate tables, each indexed by the
 * integer value of PdfBooleanConstants. CreateDelegates fills a table by binding each enum name in
 * a range to the interface method that has the same name. Apply reads an operand's kind, picks one
 * of the two tables and calls the entry found there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

internal static class ActionDispatch {
    private static readonly Action<IPostScriptOperators, Operand>[] operandActions;
    private static readonly Action<IPostScriptOperators>[] operatorActions;
    /// <summary>
    /// Every enum value from first to last must name an IPostScriptOperators method, or the
    /// dictionary lookup throws KeyNotFoundException, and two methods sharing a name make
    /// ToDictionary throw. Slots below first stay null. The delegates are open over the interface,
    /// so the receiver is passed in at each call.
    /// </summary>
    private static TDelegate[] CreateDelegates<TDelegate>() where TDelegate : Delegate {
        int index;
        Dictionary<string, MethodInfo> methods = typeof(IPostScriptOperators).GetMethods().ToDictionary((MethodInfo method) => {
            return method.Name;
        });
        Type delegateType = typeof(TDelegate);
        PdfBooleanConstants last;
        PdfBooleanConstants first;
        if (delegateType == typeof(Action<IPostScriptOperators>)) {
            first = PdfBooleanConstants.add;
            last = PdfBooleanConstants.roll;
        } else {
            first = PdfBooleanConstants.Unknown;
            last = PdfBooleanConstants.Expression;
        }
        TDelegate[] delegates = new TDelegate[(int)(last + 1)];
        for (index = (int)first; index < delegates.Length; index++) {
            delegates[index] = (TDelegate)(object)Delegate.CreateDelegate(delegateType, methods[((PdfBooleanConstants)index).ToString()]);
        }
        return delegates;
    }
    public static void Apply(this Operand operand, IPostScriptOperators operators) {
        PdfBooleanConstants kind = operand.azxd();
        // Kinds with value 2 or less go to operandActions, which also receive the operand; larger
        // values go to operatorActions.
        if ((int)kind > 2) {
            operatorActions[(int)kind](operators);
        } else {
            operandActions[(int)kind](operators, operand);
        }
    }
    public static void Apply(this IList<Operand> operands, IPostScriptOperators operators) {
        int i = 0;
        for (int count = operands.Count; i < count; i++) {
            operands[i].Apply(operators);
        }
    }
}
