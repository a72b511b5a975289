/*
 * An equality comparer that treats two MemoryStreams as equal when they are the same object or
 * when StreamBuffers.auel yields the same array reference, offset and count. Byte contents are
 * never compared. It has a single shared Instance, and the constructor is private.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal sealed class MemoryStreamComparer : IEqualityComparer<MemoryStream> {
	private MemoryStreamComparer() {
	}
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly MemoryStreamComparer Instance = new MemoryStreamComparer();
	public bool Equals(MemoryStream x, MemoryStream y) {
		if (object.ReferenceEquals(x, y)) {
			return true;
		}
		System.ArraySegment<byte> first = StreamBuffers.auel(x);
		System.ArraySegment<byte> second = StreamBuffers.auel(y);
		return first.Array == second.Array && first.Offset == second.Offset && first.Count == second.Count;
	}
	public int GetHashCode([DisallowNull] MemoryStream stream) {
		// Hashes the buffer array reference so that equal streams hash alike. When Array is null
		// it falls back to the stream's own hash.
		return StreamBuffers.auel(stream).Array?.GetHashCode() ?? stream.GetHashCode();
	}
}
