internal sealed partial class ScopedFilter< TPixel > : StreamFilterBase< TPixel > where TPixel : unmanaged, IPixel< TPixel >
{
	public ScopedFilter(ComputeStream computeStream, bool keepOpen)
	{
		// Stores the stream and keep-open flag exactly as given, with no null checks.
		stream = computeStream; leaveOpen = keepOpen;
	}
}
