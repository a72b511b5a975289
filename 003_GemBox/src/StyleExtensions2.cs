/*
 * Tells whether a color can be painted without compositing: no mask, blend mode default or Src,
 * full context opacity and a color alpha (W) of exactly 1.
 */
using System.Numerics;

internal static class StyleExtensions2
{
	public static bool IsSimplePaint(this ExecutionContext context, ColorValue3 color)
	{
		if (context.GetMaskKind() != default)
			return false;

		if (context.GetBlendMode() != default && context.GetBlendMode() != BlendMode.Src)
			return false;

		if (context.GetOpacity() != 1f)
			return false;

		if (((Vector4)color).W != 1f)
			return false;

		return true;
	}
}
