/*
 * Supplies an activation whose value and derivative both come from SRgbCompander, passing paint
 * and target unchanged to the TextAlignment base.
 */
using System.Runtime.CompilerServices;

internal sealed class FloatActivation(Paint2 paint, EasingTarget target) : TextAlignment(paint, target)
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float Activate(float amount) => SRgbCompander.aoml(amount);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override float ActivateDerivative(float amount) => SRgbCompander.aomk(amount);
}
