/// <summary>
/// Color function that returns fixed values: ColorSpace5.Q as output target,
/// GraphicsState.SpecialGraphicsState as default state and 0x87 from its numeric member. Render
/// makes one call on the sink, and CreateVisual hands itself and the operands to
/// OperatorFactory.alpn.
/// </summary>
sealed class GraphicsStateRenderer : ColorFunctionBase
{
    public GraphicsStateRenderer() { }
    [System.Runtime.CompilerServices.SpecialName] public ColorSpace5 GetOutputTarget() => ColorSpace5.Q;
    [System.Runtime.CompilerServices.SpecialName] public GraphicsState GetDefaultState() => GraphicsState.SpecialGraphicsState;
    [System.Runtime.CompilerServices.SpecialName] public int __n6bcef0eff565d4a5ecd1c1fc() => 0x87;
    public void Render(ContentOperandList operands, OperandSink sink) => sink.__n4b0990d290aeabcdf32ff276();
    public ErrorInfo CreateVisual(ContentOperandList operands) => OperatorFactory.alpn(this, operands);
}
