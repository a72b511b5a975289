internal abstract partial class ByteHelper : StreamDecoderBase
{
	/// <summary>
	/// Returns the segment it was constructed with, unchanged.
	/// </summary>
	private sealed class ExistingRegionSource : ByteHelper
	{
		private readonly ByteSegment region;

		public ExistingRegionSource(ByteSegment region)
		{
			this.region = region;
		}

		internal override ByteSegment GetRegion()
		{
			return region;
		}
	}

	private sealed class ByteArraySource : ByteHelper
	{
		private readonly byte[] data;

		public ByteArraySource(byte[] data)
		{
			this.data = data;
		}

		internal override ByteSegment GetRegion()
		{
			// Builds a new segment on each call that starts at index 0 and covers the whole array.
			return new ByteSegment(0, data.Length, data);
		}
	}
}
