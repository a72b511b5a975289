/*
 * Copies the elements an ArraySegment covers into a new array, and returns the shared empty array
 * when the segment is empty.
 */
using System;

internal static class ArraySegmentExtensions
{
	public static T[] CopyToArray<T>(this ArraySegment<T> segment)
	{
		// A default segment has a null Array and a Count of 0, so this early return also keeps
		// Array.Copy from getting a null source.
		if (segment.Count == 0)
			return Array.Empty<T>();

		var array = new T[segment.Count];

		Array.Copy(segment.Array, segment.Offset, array, 0, segment.Count);

		return array;
	}
}
