/*
 * Operator descriptor reporting ColorSpace5.S, the PathPainting graphics state and code 0x8f.
 * Applying it ignores the operands and makes one sink call, while validation goes to
 * OperatorFactory.alpn.
 */
using System.Runtime.CompilerServices;
internal sealed class StrokePathOperator : ColorFunctionBase
{
    public ColorSpace5 __ncc7194c645b41bc2d8b97da4() => ColorSpace5.S;
    public GraphicsState __n3c0f66b940c74e82b259d28b() => GraphicsState.PathPainting;
    public int __n6bcef0eff565d4a5ecd1c1fc() => 0x8f;
    public void __n5280d3b05feb6cca5b6aeea8(ContentOperandList operands, OperandSink sink) => sink.__n6c4d964b48cbceb1771e6f3d();
    public ErrorInfo __nfffc278baddccaa555611c39(ContentOperandList operands) => OperatorFactory.alpn(this, operands);
}
