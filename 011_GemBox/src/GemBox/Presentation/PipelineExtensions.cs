/*
 * Turns a FillStyle's left, top, right and bottom edges into a Range and dispatches it as the
 * primary shape through DispatchExtensions. Plain IValue inputs are first wrapped in a
 * ValueSourceAdapter.
 */
using System;

#pragma warning disable
namespace GemBox.Presentation
{
	internal static class PipelineExtensions
	{
		public static CacheBase Apply(this CacheBase a, TransformContext b, EquatableBase c, FillStyle d, IPathShape e)
		{
			// The Range takes the edges in left, top, right, bottom order, and e is passed on as
			// the optional second shape.
			return DispatchExtensions.Dispatch(a, b, c, new Range(d.GetLeft(), d.GetTop(), d.GetRight(), d.GetBottom()), e);
		}
		public static CacheBase Apply(this CacheBase a, EquatableBase b, FillStyle c, IPathShape d)
		{
			return DispatchExtensions.Dispatch(a, b, new Range(c.GetLeft(), c.GetTop(), c.GetRight(), c.GetBottom()), d);
		}
		public static CacheBase Apply(this CacheBase a, TransformContext b, IValue c, FillStyle d, IPathShape e)
		{
			// Wrapping lets IValue callers reuse the FillStyle overload above.
			return Apply(a, b, new ValueSourceAdapter(c), d, e);
		}
		public static CacheBase Apply(this CacheBase a, IValue b, FillStyle c, IPathShape d)
		{
			return Apply(a, new ValueSourceAdapter(b), c, d);
		}
	}
}
#pragma warning restore
