/// <summary>
/// Content-stream operator with code 135. Evaluate checks for six numeric operands; Execute does no
/// check of its own, casts operands 0 to 5 to NumericValue, and passes them as doubles, in order,
/// to the sink's ConcatenateMatrix.
/// </summary>
internal sealed class TransformMatrixOperator : ColorFunctionBase {
    public TransformMatrixOperator() {
    }
    public ColorSpace5 OperatorKind() {
        return ColorSpace5.ConcatMatrix;
    }
    public GraphicsState TextOperator() {
        return GraphicsState.SpecialGraphicsState;
    }
    public int GetOperatorCode() {
        return 135;
    }
    public void Execute(ContentOperandList operands, OperandSink sink) {
        sink.ConcatenateMatrix(((NumericValue)operands[0]).GetDouble(), ((NumericValue)operands[1]).GetDouble(), ((NumericValue)operands[2]).GetDouble(), ((NumericValue)operands[3]).GetDouble(), ((NumericValue)operands[4]).GetDouble(), ((NumericValue)operands[5]).GetDouble());
    }
    public ErrorInfo Evaluate(ContentOperandList operands) {
        return OperatorFactory.ValidateOperands(this, operands, ValueKind.Number, 6);
    }
}
