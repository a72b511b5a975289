/*
 * Keeps a stack of reusable IResettable objects, and the ThreadStatic instance field gives one
 * lazily created pool per thread. TryRent pops an item and resets it, or returns false when the
 * stack is empty.
 */
using System;
using System.Collections.Generic;

internal sealed class AngleComparerPool<T0> where T0 : IResettable
{
	private readonly int maxCount;

	private readonly Stack<T0> items;

	[ThreadStatic]
	private static AngleComparerPool<T0> instance;

	public AngleComparerPool(int maxCount = 32)
	{
		this.maxCount = maxCount;
		items = new Stack<T0>();
	}

	public static AngleComparerPool<T0> GetInstance()
	{
		return instance ?? (instance = new AngleComparerPool<T0>(32));
	}

	public int Count()
	{
		return items.Count;
	}

	public bool TryRent(out T0 item)
	{
		if (items.Count == 0)
		{
			item = default(T0);
			return false;
		}
		item = items.Pop();
		item.Reset();
		return true;
	}

	public void Return(T0 item)
	{
		// Once maxCount items are held, further returned items are dropped.
		if (items.Count < maxCount)
		{
			items.Push(item);
		}
	}
}
