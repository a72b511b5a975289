/*
 * Computes a value on demand and keeps it only if shouldCache returns true right after the factory
 * call. Otherwise each GetValue runs the factory again, and Reset forgets any kept value.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ConditionalLazy<T>
{
	private readonly Func<T> factory;

	private readonly Func<bool> shouldCache;

	private bool hasValue;

	private T value;

	public ConditionalLazy(Func<T> factory, Func<bool> shouldCache)
	{
		this.factory = factory;
		this.shouldCache = shouldCache;
	}

	public T GetValue()
	{
		if (hasValue)
		{
			return value;
		}

		T arg = factory();
		if (shouldCache())
		{
			hasValue = true;
			value = arg;
		}

		return arg;
	}

	public void Reset()
	{
		hasValue = false;
		value = default(T);
	}
}
