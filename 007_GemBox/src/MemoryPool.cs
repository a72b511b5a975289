using System.Collections.Generic;
using System.IO;

/// <summary>
/// Two streams are equal only when they expose the same backing array, offset and count. Equal
/// content held in different arrays is not equal.
/// </summary>
internal sealed class MemoryStreamBufferComparer : IEqualityComparer<MemoryStream>
{
	private MemoryStreamBufferComparer()
	{
	}

	public static readonly MemoryStreamBufferComparer Instance = new MemoryStreamBufferComparer();

	public bool Equals(MemoryStream x, MemoryStream y)
	{
		if (ReferenceEquals(x, y))
			return true;

		var xData = StreamExtensions5.GetArraySegment(x);
		var yData = StreamExtensions5.GetArraySegment(y);
		return xData.Array == yData.Array && xData.Offset == yData.Offset && xData.Count == yData.Count;
	}

	public int GetHashCode(MemoryStream memoryStream)
	{
		// When no backing array is exposed, this falls back to the hash of the stream object
		// itself.
		return StreamExtensions5.GetArraySegment(memoryStream).Array?.GetHashCode() ?? memoryStream.GetHashCode();
	}
}
