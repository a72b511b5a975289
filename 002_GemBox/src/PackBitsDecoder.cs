/*
 * Block reader over a pooled memory range; Fill writes one byte value into count consecutive
 * positions starting at offset, and disposal releases the row buffer when there is one.
 */
using System;

internal sealed partial class PackBitsDecoder : SeekableBlockReader {
	public PackBitsDecoder(MemoryPoolBase memoryPool, int position, int size) : base(memoryPool, position, size, DecodeBuffer.None) {
	}
	static void Fill(byte value, Span<byte> buffer, int offset, int count) {
		for (int i = 0; i < count; i++) {
			buffer[i + offset] = value;
		}
	}
	protected override void DisposeResources(bool disposing) {
		rowBuffer?.Dispose();
	}
}
