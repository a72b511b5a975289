/// <summary>
/// Pixel writer whose only own behavior is setting the inherited bbqs flag.
/// </summary>
internal sealed class Flagged<T0> : PixelWriterBase<T0>
	where T0 : unmanaged, IPixel<T0>
{

	public Flagged(bool heapAllocated)
	{

		this.bbqs = heapAllocated;
	}
}
