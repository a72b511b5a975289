/// <summary>
/// Path-painting operator with code 143 and symbol f_star; writing it makes one operand-free call
/// on the sink, and conversion is left to OperatorFactory.alpn.
/// </summary>
internal sealed class PathPaintOperator : ColorFunctionBase {
    public PathPaintOperator() {
    }
    public ColorSpace5 GetSymbol() => ColorSpace5.f_star;
    public GraphicsState GetOperatorType() => GraphicsState.PathPainting;
    public int GetCode() => 143;
    public void Write(ContentOperandList operands, OperandSink sink) {
        sink.__n51c5da0fbef5fe5ce2305c2f();
    }
    public ErrorInfo Convert(ContentOperandList operands) => OperatorFactory.alpn(this, operands);
}
