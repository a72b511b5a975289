using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed class ChainedArrayPool<T> : ArrayPool<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ArrayPool<T> inner;

	public ChainedArrayPool(ArrayPool<T> inner = null)
	{
		this.inner = inner;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ArrayPool<T> Shared = new ChainedArrayPool<T>(null);

	public override T[] Rent(int minimumLength)
	{
		ArrayPool<T> arrayPool = this.inner;
		if (arrayPool == null)
		{
			// Without an inner pool every rent allocates an array of exactly minimumLength.
			return new T[minimumLength];
		}
		return arrayPool.Rent(minimumLength);
	}

	/// <summary>
	/// Arrays are never passed back to the inner pool; returned arrays are left to the garbage
	/// collector.
	/// </summary>
	public override void Return(T[] array, bool clearArray = false)
	{
	}
}
