/// <summary>
/// Describes a content operator with code 146 whose application only clears the sink, and which
/// resolves its operands through OperatorFactory.
/// </summary>
internal sealed class ShadingTypeDescriptor : ColorFunctionBase
{
    public ColorSpace5 ColorTransform => ColorSpace5.W_star;

    public GraphicsState Category => GraphicsState.ClippingPaths;

    public int OperatorCode => 146;

    public void Apply(ContentOperandList operands, OperandSink sink) => sink.Clear();

    public ErrorInfo Resolve(ContentOperandList operands) => OperatorFactory.Create(this, operands);
}
