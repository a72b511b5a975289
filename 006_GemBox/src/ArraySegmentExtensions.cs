using System;

#nullable enable

internal static class ArraySegmentExtensions
{
	public static T[] CopyToArray<T>(this ArraySegment<T> a)
	{
		// An empty segment returns the shared empty array, which also covers a default segment
		// whose Array is null.
		if (a.Count == 0)
		{
			return Array.Empty<T>();
		}

		var result = new T[a.Count];
		Array.Copy(a.Array!, a.Offset, result, 0, a.Count);
		return result;
	}
}
