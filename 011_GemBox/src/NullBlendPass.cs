/*
 * An EffectBase built with default LoadOptions2 whose one override ignores its arguments and
 * always returns false.
 */
using System.Linq.Expressions;

using System.Runtime.CompilerServices;
internal sealed class NullBlendPass : EffectBase
{
	public NullBlendPass() : base(default(LoadOptions2))
	{
	}
	public override bool __nb3d2fadd9a60c3d52f7a1eb4(Element7 element, ClipState clip, BlendSettings settings,
	DrawableNode node, int x, int y)
	{
		return false;
	}
}
