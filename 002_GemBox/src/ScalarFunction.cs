/*
 * A RenderMode whose forward and inverse mappings each pass one float to WaveletMath, inlined
 * aggressively; the constructor only forwards to the base.
 */
using System.Runtime.CompilerServices;

internal sealed class ScalarFunction : RenderMode
{
    public ScalarFunction(ContextType contextType, TripleKey2 key) : base(contextType, key) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float ApplyForward(float index) =>
        WaveletMath.ForwardValue(index);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float ApplyInverse(float acIndex) =>
        WaveletMath.InverseValue(acIndex);
}
