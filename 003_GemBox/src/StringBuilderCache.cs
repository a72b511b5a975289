// Copied from 007_GemBox/src/StringBuilderCache.cs (the same per-thread builder cache), with the release method under the name 003's callers use.
using System;
using System.Text;

/// <summary>
/// Keeps one StringBuilder per thread for reuse, so reusing it needs no locking; builders over 260
/// characters of capacity are never cached.
/// </summary>
internal static class StringBuilderCache
{
    [ThreadStatic]
    private static StringBuilder freeStringBuilder;

	public static StringBuilder Acquire(int capacityHint)
	{
		// A hint over 260 always gets a new builder, and so does a cached builder smaller than the
		// hint.
		if (capacityHint <= 260)
		{
			var freeStringBuilder = StringBuilderCache.freeStringBuilder;

			if (freeStringBuilder != null && capacityHint <= freeStringBuilder.Capacity)
			{
				// The slot is cleared before handing the builder out, so two Acquire calls on one
				// thread never get the same instance.
				StringBuilderCache.freeStringBuilder = null;
				freeStringBuilder.Length = 0;

				return freeStringBuilder;
			}
		}

		return new StringBuilder(capacityHint);
	}

	public static void Release(StringBuilder stringBuilder)
	{
		if (stringBuilder.Capacity <= 260)
			StringBuilderCache.freeStringBuilder = stringBuilder;
	}

	/// <summary>
	/// The builder is released before ToString, so it must not be used after this call.
	/// </summary>
	public static string ReleaseAndToString(StringBuilder stringBuilder)
	{
		StringBuilderCache.Release(stringBuilder);
		return stringBuilder.ToString();
	}
}
