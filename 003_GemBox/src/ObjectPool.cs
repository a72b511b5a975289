/*
 * Bounded stack of reusable items: TryTake pops the most recently returned item and calls its
 * IPoolable member before handing it out, and Return drops items once capacity is reached.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Runtime;

internal sealed class ObjectPool<T0> where T0 : IPoolable
{
	private readonly int maxCount;
	private readonly Stack<T0> items;
	/// <summary>
	/// ThreadStatic gives each thread, per T0, its own lazily created pool of capacity 32.
	/// </summary>
	[ThreadStatic]
	private static ObjectPool<T0> shared;
	#region Construction
	public ObjectPool(int numLevels = 32)
	{
		this.maxCount = numLevels;
		this.items = new Stack<T0>();
	}
	#endregion

	#region Implementation
	public static ObjectPool<T0> Shared() => 
		shared ?? (shared = new ObjectPool<T0>());
	public int Count() => this.items.Count;

	public bool TryTake(out T0 value)
	{
		if (this.items.Count == 0)
		{
			value = default(T0);
			return false;
		}


		T0 top = this.items.Pop();
		value = top;
		value.__n5e909b86b4edb510725af817();
		return true;
	}

	public void Return(T0 value)
	{
		if (this.items.Count >= this.maxCount)
		{
			return;
		}

		this.items.Push(value);
	}
	#endregion
}
