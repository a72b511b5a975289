/*
 * Layout variant that snaps values with MathHelper rounding, up or down; the scale and settings go
 * unchanged to LayoutBase2.
 */
using System.Runtime.CompilerServices;

internal sealed class LayoutRounder : LayoutBase2
{
	public LayoutRounder(FloatVector3 scale, LayoutSettings2 settings) : base(scale, settings) { }

	/// <inheritdoc/>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override float SnapUp(float value) => MathHelper.RoundUp(value);

	/// <inheritdoc/>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override float SnapDown(float value) => MathHelper.RoundDown(value);
}
