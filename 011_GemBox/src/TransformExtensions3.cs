/*
 * Appends an ActionStep built from the source's descriptor, the shape and the action, through
 * WithOptions.
 */
using System;

internal static class TransformExtensions3 {

	public static CacheBase Pipe(this CacheBase source, IPathShape shape, Action<CacheBase> action) {
		return source.WithOptions(new ActionStep(TransformExtensions2.ToDescriptor(source), shape, action));
	}
}
