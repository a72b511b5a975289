/*
 * Base for values stored with a width, height and byte array; subclasses supply the boxed value
 * through GetRawValue, and ReadValue casts it to a requested type after checking that type against
 * TValue.
 */
using System;

internal abstract class ValueHolder<TValue> : ValueBase
{
	private readonly int width;
	private readonly int height;
	private readonly byte[] data;

	protected abstract object GetRawValue();

	protected ValueHolder(int width, int height, byte[] data)
	{
		this.width = width;
		this.height = height;
		this.data = data;
	}

	protected int GetWidth()
	{
		return width;
	}

	protected int GetHeight()
	{
		return height;
	}

	protected byte[] GetData()
	{
		return data;
	}

	public virtual T ReadValue<T>()
	{
		// Passes only when T is TValue or derives from it; e.g. with TValue object any T passes,
		// yet the cast below still throws if the raw value is not a T.
		if (!typeof(TValue).IsAssignableFrom(typeof(T)))
			throw new InvalidCastException($"{ResourceStrings.ResolveString(1898367813)}{typeof(T).Name}{ResourceStrings.ResolveString(1898367852)}{typeof(TValue).Name}{ResourceStrings.ResolveString(1898420869)}");

		return (T)GetRawValue();
	}
}
