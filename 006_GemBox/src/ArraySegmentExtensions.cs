/*
 * Copies a segment's elements into a new array, returning the shared empty array for empty
 * segments.
 */
using System;

#nullable enable

internal static class ArraySegmentExtensions
{
	public static T[] CopyToArray<T>(this ArraySegment<T> segment)
	{
		if (segment.Count == 0)
		{
			return Array.Empty<T>();
		}

		var result = new T[segment.Count];
		Array.Copy(segment.Array!, segment.Offset, result, 0, segment.Count);
		return result;
	}
}
