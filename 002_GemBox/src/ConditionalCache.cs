using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using GemBox.Pdf;
using GemBox.Pdf.Content.Patterns;
using GemBox.Pdf.Objects;

internal sealed class ConditionalCache<T>
{
	private readonly Func<T> factory;
	private readonly Func<bool> canCache;
	private bool hasValue;
	private T value;

	public ConditionalCache(Func<T> factory, Func<bool> canCache)
	{
		this.factory = factory;
		this.canCache = canCache;
	}

	/// <summary>
	/// The factory runs on every call until canCache returns true after a call. From then on, the
	/// stored result is reused until Reset.
	/// </summary>
	public T GetValue()
	{
		if (hasValue)
		{
			return value;
		}
		T result = factory();
		if (canCache())
		{
			hasValue = true;
			value = result;
		}
		return result;
	}

	public void Reset()
	{
		hasValue = false;
		value = default(T);
	}
}
