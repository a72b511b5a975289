using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

using GemBox.Pdf;
using GemBox.Pdf.Objects;

#nullable enable

internal sealed class PoolWrapper<T> : ArrayPool<T>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ArrayPool<T>? innerPool;

	public PoolWrapper(ArrayPool<T>? pool = null)
	{
		innerPool = pool;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly ArrayPool<T> Instance =
		new PoolWrapper<T>(null);

	public override T[] Rent(int minimumLength)
	{
		return innerPool?.Rent(minimumLength) ?? (new T[minimumLength]);
	}

	public override void Return(T[] array, bool clearArray = false)
	{
	}
}
