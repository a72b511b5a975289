/*
 * Copies a segment's elements into a new array. An empty or default segment returns Array.Empty
 * without touching its array.
 */
using System;
using System.Linq;

#pragma warning disable 612, 618
internal static class ArraySegmentExtensions
{
	public static T[] ToArrayCopy<T>(this ArraySegment<T> segment)
	{
		if (segment.Count == 0)
			return Array.Empty<T>();
		var copy = new T[segment.Count];
		Array.Copy(segment.Array, segment.Offset, copy, 0, segment.Count);
		return copy;
	}
}
#pragma warning restore 612, 618
