/// <summary>
/// Two path-painting content operators, both with id 143; each validates operands through
/// OperatorFactory.Validate and, when applied, ignores the operands and makes one sink call.
/// </summary>
internal sealed class FillPathOperator2 : ColorFunctionBase
{
    public ColorSpace5 GetPaintKind() => ColorSpace5.F;

    public GraphicsState GetPathMode() => GraphicsState.PathPainting;

    public int GetOperatorId() => 143;

    public void Apply(ContentOperandList a, OperandSink b) => b.FillPath();

    public ErrorInfo Build(ContentOperandList a) => OperatorFactory.Validate(this, a);
}

/// <summary>
/// Paint kind b_star; applying it closes, fills and strokes the path with the even-odd rule.
/// </summary>
internal sealed class FillStarPathOperator : ColorFunctionBase
{
    public ColorSpace5 GetPaintKind() => ColorSpace5.b_star;

    public GraphicsState GetPathMode() => GraphicsState.PathPainting;

    public int GetOperatorId() => 143;

    public void Apply(ContentOperandList a, OperandSink b) => b.CloseFillStrokePathEvenOdd();

    public ErrorInfo Build(ContentOperandList a) => OperatorFactory.Validate(this, a);
}
