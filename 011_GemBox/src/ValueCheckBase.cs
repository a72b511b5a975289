/*
 * Base for value checks that hold an operator name, an operand name and a constant, and that route
 * visitor calls to check-specific overloads. The operator setter accepts only the names in a fixed
 * list, built once in the static constructor, which includes the empty string.
 */
using System;

internal abstract partial class ValueCheckBase : ExprBase {
    protected ValueCheckBase() {
    }

    private static bool IsAllowedOperator(string name) {
        return Array.IndexOf(AllowedOperators, name) >= 0;
    }

    public string Operator() {
        return operatorName;
    }

    public void Operator(string name) {
        // A name not in the list throws ArgumentException with the name in its message and leaves
        // the current operator unchanged.
        if (IsAllowedOperator(name)) {
            operatorName = name;
            return;
        }
        throw new ArgumentException(string.Format(StringTable.Get(-393161898), name));
    }

    public string Operand() {
        return operandName;
    }

    public void Operand(string name) {
        operandName = name;
    }

    public object Constant() {
        return constant;
    }

    public void Constant(object value) {
        constant = value;
    }

    /// <summary>
    /// Layout goes through VisitCheck rather than Visit, so checks get their own layout handling.
    /// </summary>
    public sealed override Visitor.LayoutResult Accept(Visitor visitor) {
        return visitor.VisitCheck(this);
    }

    public sealed override void Accept(Visitor visitor, Writer writer) {
        visitor.Visit(writer, this);
    }

    public sealed override double Measure(Visitor visitor) {
        return visitor.Measure(this);
    }

    public sealed override bool Accept(ExpressionVisitor visitor) {
        return visitor.Visit(this);
    }

    static ValueCheckBase() {
        AllowedOperators = new string[] {
            string.Empty,
            StringTable.Get(-393161572),
            StringTable.Get(-393161600),
            StringTable.Get(-393161548),
            StringTable.Get(-393161561)};
    }
}
