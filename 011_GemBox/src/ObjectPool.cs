using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using External.Svg;
using GemBox.Presentation;

internal sealed class ObjectPool<T> where T : IRefreshable
{
	public ObjectPool(int maxSize = 32)
	{
		this.maxSize = maxSize;
		this.items = new Stack<T>();
	}

	/// <summary>
	/// There is one pool per thread for each T, created on first use with capacity 32. The pool has
	/// no locking, and an item returned on another thread lands in that thread's pool.
	/// </summary>
	public static ObjectPool<T> GetThreadInstance()
	{
		return ObjectPool<T>.threadInstance ?? (ObjectPool<T>.threadInstance = new ObjectPool<T>(32));
	}

	public int GetCount()
	{
		return this.items.Count;
	}

	/// <summary>
	/// Items come out last in, first out. An item is refreshed when taken, not when returned, so
	/// pooled items keep their old state until reused.
	/// </summary>
	public bool TryTake(out T item)
	{
		if (this.items.Count == 0)
		{
			item = default(T);
			return false;
		}
		item = this.items.Pop();
		item.Refresh();
		return true;
	}

	/// <summary>
	/// Items beyond maxSize are dropped without being refreshed. With a maxSize of zero or less
	/// nothing is ever stored.
	/// </summary>
	public void Return(T item)
	{
		if (this.items.Count < this.maxSize)
		{
			this.items.Push(item);
		}
	}

	private readonly int maxSize;

	private readonly Stack<T> items;

	[ThreadStatic]
	private static ObjectPool<T> threadInstance;
}
