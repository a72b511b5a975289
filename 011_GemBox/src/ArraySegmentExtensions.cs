/*
 * Copies a segment's elements into a new array, and returns the shared empty array when the
 * segment holds nothing.
 */
using System;

internal static class ArraySegmentExtensions {

	public static T[] ToArray<T>(this ArraySegment<T> segment) {
		if (segment.Count == 0)
			return Array.Empty<T>();

		T[] result = new T[segment.Count];
		Array.Copy(segment.Array, segment.Offset, result, 0, segment.Count);
		return result;
	}
}
