/// <summary>
/// Provides an interface for an input bit stream.
/// </summary>
internal interface IPixelOrdered {

	byte GetPixelOrder();

	/// <summary>
	/// Span parameters let callers pass arrays, stack memory or slices without copying.
	/// </summary>
	void Transform(System.ReadOnlySpan<byte> source, System.Span<byte> destination);
}
