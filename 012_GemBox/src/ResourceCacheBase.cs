/*
 * Declares an empty abstract cache type and a generic binding that stores its constructor
 * arguments.
 */
using System;

#nullable enable

internal abstract unsafe class ResourceCacheBase : CacheRoot, ICacheProvider, IDisposable, ICacheHandle
{
}

internal sealed unsafe partial class CacheBinding<T0> : CacheEntryBase<T0> where T0 : unmanaged, IBufferElement<T0>
{
	public CacheBinding(BufferHandle c, BufferContext n, BufferLength? o)
	{
		wku = c;
		wkv = n;
		// The optional length is stored even when null.
		wkw = o;
	}
}
