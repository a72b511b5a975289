/*
 * Serializes spans of unmanaged elements by handing them to a shared buffer encoder, while the
 * base codec supplies the source, options and encoding context.
 */
using System;

#pragma warning disable 436, 0162

internal sealed class UnmanagedElementCodec<T0>: CodecBase<T0> where T0: unmanaged, IKeyComparable<T0>
{
	public UnmanagedElementCodec(IElementSource<T0> source, ByteSinkOptions sinkOptions, IStreamContext context, CodecOptions options): base(source, sinkOptions, context, options)
	{
	}

	 /// <summary>
	 /// Returns a constant 24, whatever the element count.
	 /// </summary>
	 public override int GetSerializedSize() => 24;

	 protected override void SerializeElements(System.Span<T0> elements, System.Span<byte> destination)
	{
		 // Encodes exactly elements.Length items into destination.
		 BufferCodecs<T0>.Default.Encode(GetEncodingContext(), elements, destination, elements.Length);
	}
}
