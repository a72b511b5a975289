/*
 * Builds a Command from a value, a context and path shapes, and appends it to a cache. Every
 * overload ends in the last one, which fills in a missing context and merges the two shapes.
 */
#pragma warning disable
using System.Linq;

namespace GemBox.Presentation
{
	internal static class DispatchExtensions
	{
		public static CacheBase Dispatch(this CacheBase a, IValue b, IPathShape c, IPathShape d)
		{
			return Dispatch(a, new ValueSourceAdapter(b), c, d);
		}
		public static CacheBase Dispatch(this CacheBase a, TransformContext b, IValue c, IPathShape d, IPathShape e)
		{
			return Dispatch(a, b, new ValueSourceAdapter(c), d, e);
		}
		public static CacheBase Dispatch(this CacheBase a, EquatableBase b, IPathShape c, IPathShape d)
		{
			// With no explicit context, one is derived from the cache itself before dispatching.
			return Dispatch(a, TransformExtensions2.ToDescriptor(a), b, c, d);
		}
		public static CacheBase Dispatch(this CacheBase a, TransformContext b, EquatableBase c, IPathShape d, IPathShape e)
		{
			// Shapes merge only when a second shape is given and differs from the first; the merge
			// works on a clone of d rather than on d itself.
			if (e != null && !OptionSetComparer.AreEqual(e, d))
			{
				d = OptionSetMerger.Merge(d.Clone(), new IPathShape[] { e });
			}
			return a.Append(new Command(b, c, d));
		}
	}
}
#pragma warning restore
