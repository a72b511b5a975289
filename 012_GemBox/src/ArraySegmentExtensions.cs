/*
 * Copies the elements an ArraySegment covers into a new array, or returns the shared empty array
 * when it has none.
 */
using System;

#region ArraySegmentExtensions

internal static class ArraySegmentExtensions
{
	public static T[] ToArray<T>(this ArraySegment<T> segment)
	{
		if (segment.Count == 0)
			return Array.Empty<T>();

		T[] result = new T[segment.Count];
		Array.Copy(segment.Array, segment.Offset, result, 0, segment.Count);
		return result;
	}
}

#endregion
