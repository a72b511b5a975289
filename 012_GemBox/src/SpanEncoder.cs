/*
 * Encodes spans of T into bytes through dpx<T>.apdx.ahsi and reports 8 as the element size.
 */
using System;

#nullable disable

internal sealed class SpanEncoder<T> : zh<T> where T : unmanaged, IElement<T> {
	public SpanEncoder(CommandList<T> commands, MemoryAllocatorBase allocator, RenderContext context, TagDirectory tags) : base(commands, allocator, context, tags) {
	}

	public override int GetElementSize() => 8;

	protected override void Encode(Span<T> source, Span<byte> target) {
		dpx<T>.apdx.ahsi(zgx(), source, target, source.Length);
	}
}
