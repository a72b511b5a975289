/*
 * An ArrayPool wrapper that records every array it rents out. Return does nothing; Dispose returns
 * all recorded arrays to the inner pool at once, so arrays stay usable until then.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class TrackingArrayPool<T> : ArrayPool<T>, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ArrayPool<T> innerArrayPool;

	/// <summary>
	/// Wraps the process-wide shared pool by default.
	/// </summary>
	public TrackingArrayPool()
		: this(Shared)
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<T[]> rentedObjects = new List<T[]>();

	public TrackingArrayPool(ArrayPool<T> innerArrayPool)
	{
		this.innerArrayPool = innerArrayPool;
	}

	public override T[] Rent(int minimumLength)
	{
		var array = innerArrayPool.Rent(minimumLength);
		rentedObjects.Add(array);

		return array;
	}

	public override void Return(T[] array, bool clearArray = false)
	{
		// Rented arrays are returned to the inner pool only when this instance is disposed.
	}

	public void Dispose()
	{
		// Arrays go back without being cleared. Because the list is emptied afterward, a second
		// Dispose returns nothing.
		foreach (var rentedObject in rentedObjects)
			innerArrayPool.Return(rentedObject);

		rentedObjects.Clear();
	}
}
