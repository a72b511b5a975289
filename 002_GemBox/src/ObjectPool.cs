#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ObjectPool<TPoolableObject>
where TPoolableObject : IFlushable
{
    public ObjectPool(int capacity = 32) {
		maxPooled = capacity;
		pooled = new();
	}
	
	readonly int maxPooled;
	
	readonly Stack<TPoolableObject> pooled;
	
	[ThreadStatic]
	static ObjectPool<TPoolableObject> current;
	
	/// <summary>
	/// Each thread lazily gets its own pool with capacity 32, so rents and returns need no locking.
	/// </summary>
	public static ObjectPool<TPoolableObject> ForCurrentThread() => current ??= new(32);
	
	public int CountPooled() => pooled.Count;
	
	public bool TryRent(out TPoolableObject item)
	{
		item = default;
		
		if (pooled.Count == 0)
		{
			
			return false;
		}

		item = pooled.Pop();
		
		// Rented objects are flushed before reuse, so leftover state from the previous user is
		// cleared.
		item.Flush();
		
		return true;
	}
	
	public void Return(TPoolableObject item)
	{
		
		// When the pool is already at capacity, a returned object is dropped and not kept.
		if (pooled.Count < maxPooled)
		{
			pooled.Push(item);
		}
	}
}
