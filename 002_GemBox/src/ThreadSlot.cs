using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

/// <summary>
/// Caches at most one item per thread, with no locking. Put replaces any item already held, and
/// TryTake flushes the item and empties the slot before handing it back.
/// </summary>
internal static class ThreadSlot<T> where T : class, IFlushable
{
	[ThreadStatic]
	private static T cached;

	public static bool TryTake([MaybeNullWhen(false)] out T item)
	{
		T current = cached;
		if (current is null)
		{
			item = default;
			return false;
		}

		item = current;
		item.Flush();
		cached = default;
		return true;
	}

	public static void Put(T item)
	{
		cached = item;
	}
}
