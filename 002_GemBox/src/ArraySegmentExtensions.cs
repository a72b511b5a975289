internal static class ArraySegmentExtensions
{
public static T[] ToArray<T>(this System.ArraySegment<T> segment)
{
// Returns the shared empty array when the segment has no elements, including a default segment
// with a null array.
if (segment.Count == 0)
{
return System.Array.Empty<T>();
}
T[] result = new T[segment.Count];
System.Array.Copy(segment.Array, segment.Offset, result, 0, segment.Count);
return result;
}
}
