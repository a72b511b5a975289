using System;

#nullable disable

internal sealed class SpanEncoder<IMapping> : zh<IMapping> where IMapping : unmanaged, IElement<IMapping> {
	public SpanEncoder(CommandList<IMapping> commands, MemoryAllocatorBase allocator, RenderContext context, TagDirectory tags) : base(commands, allocator, context, tags) {
	}

	/// <summary>
	/// Each encoded element takes 8 bytes.
	/// </summary>
	public override int GetElementSize() => 8;

	protected override void Encode(Span<IMapping> source, Span<byte> target) {
		dpx<IMapping>.apdx.ahsi(zgx(), source, target, source.Length);
	}
}
