/// <summary>
/// Describes an operator of kind ColorSpace5.gs in the general graphics state category.
/// WriteOperand casts operands[0] to BinarySequence, so a first operand of another type throws.
/// CreateOperator asks for a name operand.
/// </summary>
internal sealed class GraphicsStateOperator : ColorFunctionBase {
    public GraphicsStateOperator() {
    }

    public ColorSpace5 GetOperandKind() => ColorSpace5.gs;
    public GraphicsState GetStateCategory() => GraphicsState.GeneralGraphicsState;
    public int GetOperatorCode() => 136;
    public void WriteOperand(ContentOperandList operands, OperandSink sink) => sink.__n0df8c03fa97472334389956d((BinarySequence)operands[0]);
    public ErrorInfo CreateOperator(ContentOperandList operands) => OperatorFactory.alpn(this, operands, ValueKind.Name);
}
