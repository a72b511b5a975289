/*
 * A render mode whose ScaleValue maps luminance to lightness and whose UnscaleValue applies the
 * reverse conversion.
 */
using System.Runtime.CompilerServices;

internal sealed class FloatScaleMapper : RenderMode
{
	public FloatScaleMapper(ContextType context, TripleKey2 key) : base(context, key)
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override float ScaleValue(float value) => ColorMath.LuminanceToLightness(value);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override float UnscaleValue(float value) => ColorMath.LightnessToLuminance(value);
}
