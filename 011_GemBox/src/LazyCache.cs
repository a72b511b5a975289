using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed class LazyCache<T>
{
	public LazyCache(Func<T> factory, Func<bool> canCache)
	{
		this.factory = factory;
		this.canCache = canCache;
	}

	/// <summary>
	/// A value is kept only when canCache returns true right after the factory runs; otherwise the
	/// factory runs again on the next call.
	/// </summary>
	public T GetValue()
	{
		if (this.hasValue)
		{
			return this.cachedValue;
		}
		T value = this.factory();
		if (this.canCache())
		{
			this.hasValue = true;
			this.cachedValue = value;
		}
		return value;
	}

	public void Reset()
	{
		this.hasValue = false;
		this.cachedValue = default(T);
	}

	private readonly Func<T> factory;

	private readonly Func<bool> canCache;

	private bool hasValue;

	private T cachedValue;
}
