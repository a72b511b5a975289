/// <summary>
/// Text-showing operator with code 258; writing it casts the first operand to PdfString and passes
/// it to the sink, and conversion calls OperatorFactory.alpn with ValueKind.String.
/// </summary>
internal sealed class ShowTextOperator : ColorFunctionBase {
    public ShowTextOperator() {
    }
    public ColorSpace5 GetSymbol() => ColorSpace5._apos;
    public GraphicsState GetOperatorType() => GraphicsState.TextShowing;
    public int GetCode() => 258;
    public void Write(ContentOperandList operands, OperandSink sink) {
        sink.__na07475756291f38a280328e5((PdfString)operands[0]);
    }
    public ErrorInfo Convert(ContentOperandList operands) => OperatorFactory.alpn(this, operands, ValueKind.String);
}
