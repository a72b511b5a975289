/// <summary>
/// Handles an operator with one numeric operand. Create validates the operands against
/// ValueKind.Number through OperatorFactory. WriteValue passes the first operand to the sink's
/// SetHorizontalScaling.
/// </summary>
internal sealed class TextElement2 : ColorFunctionBase {
    public TextElement2() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 Category() {
        return ColorSpace5.Tz;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState Kind() {
        return GraphicsState.TextState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int OperatorCode() {
        return 251;
    }

    public void WriteValue(ContentOperandList a, OperandSink b) {
        // Expects the validated NumericValue at index 0; any other operand makes the cast throw.
        b.SetHorizontalScaling(((NumericValue)a[0]).GetDouble());
    }

    public ErrorInfo Create(ContentOperandList a) {
        return OperatorFactory.Validate(this, a, ValueKind.Number);
    }
}
