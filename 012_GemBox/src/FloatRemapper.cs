/*
 * Overrides both float remaps of TextAlignment with one call each: bdd.rie forward, bdd.rid
 * inverse; the constructor just passes paint and target to the base.
 */
using System.Runtime.CompilerServices;

internal sealed class FloatRemapper : TextAlignment
{
    public FloatRemapper(Paint2 paint, EasingTarget target) : base(paint, target) { }
    /// <summary>
    /// The inlining hint asks the JIT to remove the extra call layer these one-line overrides add.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float RemapForward(float value) => bdd.rie(value);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float RemapInverse(float value) => bdd.rid(value);
}
