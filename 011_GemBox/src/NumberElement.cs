/// <summary>
/// Handles an operator with one numeric operand. Create checks the operands against
/// ValueKind.Number through OperatorFactory. WriteValue passes the first operand to the sink's
/// SetStrokeGray.
/// </summary>
internal sealed class NumberElement : ColorFunctionBase {
    public NumberElement() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 Category() {
        return ColorSpace5.G;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState Kind() {
        return GraphicsState.Color;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int OperatorCode() {
        return 180;
    }

    public void WriteValue(ContentOperandList a, OperandSink b) {
        // Relies on a NumericValue at index 0, as Create's check expects; any other operand makes
        // the cast throw.
        b.SetStrokeGray(((NumericValue)a[0]).GetDouble());
    }

    public ErrorInfo Create(ContentOperandList a) {
        return OperatorFactory.Validate(this, a, ValueKind.Number);
    }
}
