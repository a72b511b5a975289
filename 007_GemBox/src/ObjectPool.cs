/*
 * Keeps up to maxCount items (32 by default) on a stack for reuse, and GetInstance lazily creates
 * one shared pool per thread. TryPop calls a method on each item before handing it out, and Return
 * drops the item when the stack is already full.
 */
using System;
using System.Collections.Generic;

sealed class ObjectPool<T> where T : hp
{
	readonly int maxCount;
	readonly Stack<T> stack;

	[ThreadStatic()]
	static ObjectPool<T> globalPool;

	public ObjectPool(int maxCount = 32)
	{
		this.maxCount = maxCount;
		stack = new Stack<T>();
	}

	public static ObjectPool<T> GetInstance()
	{
		return globalPool ?? (globalPool = new ObjectPool<T>());
	}

	public int GetCount()
	{
		return stack.Count;
	}

	public bool TryPop(out T item)
	{
		if (stack.Count == 0)
		{
			item = default;
			return false;
		}

		item = stack.Pop();
		item.__n155525500cbc210429de0bfc();

		return true;
	}

	public void Return(T item)
	{
		if (stack.Count < maxCount)
			stack.Push(item);
	}
}
