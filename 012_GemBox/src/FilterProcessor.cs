/*
 * Renders each source into the byte buffer, then filters those bytes only when the buffer mode is
 * horizontal; finishing does nothing.
 */
using System;

internal sealed partial class FilterProcessor : BaseEncoder
{
	#region Constructors

	public FilterProcessor(MemoryAllocatorBase allocator, int first, int second, Filter filter, BufferMode mode, bool reversed)
		: base(allocator, first, second, mode)
	{
		filterOptions = filter;
		isReversed = reversed;
	}

	#endregion Constructors

	#region Methods

	protected override void Process(ByteSource source, int pixelStart, int width, Span<byte> buffer)
	{
		var renderer = new Renderer(source);
		renderer.Render(buffer);

		// Filtering must follow rendering, since it works on the bytes just written to the buffer.
		if (GetMode() == BufferMode.Horizontal)
			PixelOps.ApplyFilter(buffer, GetStride(), filterOptions, isReversed);
	}

	protected override void Finish(bool final)
	{
	}

	#endregion Methods
}
