internal sealed partial class LiteralExpression : ExprBase {
    /// <summary>
    /// Operand, function and operator are fixed at construction; only the const flag can change
    /// afterwards.
    /// </summary>
    public LiteralExpression(Operand value, FunctionRef functionRef, OperatorInfo info) {
        operand = value;
        function = functionRef;
        op = info;
    }

    public Operand Operand() {
        return operand;
    }

    public FunctionRef Function() {
        return function;
    }

    public OperatorInfo Operator() {
        return op;
    }

    public bool IsConst() {
        return isConst;
    }

    public void SetConst(bool value) {
        isConst = value;
    }

    public override Visitor.LayoutResult Accept(Visitor visitor) {
        return visitor.Visit(this);
    }

    public override void Accept(Visitor visitor, Writer writer) {
        visitor.Visit(writer, this);
    }

    /// <summary>
    /// A literal adds zero to any measurement, and it answers false to the expression visitor
    /// without calling it, unlike the layout and write overloads, which do dispatch.
    /// </summary>
    public override double Measure(Visitor visitor) {
        return 0;
    }

    public override bool Accept(ExpressionVisitor visitor) {
        return false;
    }
}
