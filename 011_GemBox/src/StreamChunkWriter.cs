/*
 * Splits a stream into fixed-size chunks. The constructor computes the chunk count; Process then
 * allocates a handle for that count, rewinds the stream and hands each chunk to the consumer until
 * a short read ends the loop.
 */
using System;
using System.IO;

internal sealed class StreamChunkWriter {
	private FileAllocationBase _allocation;
	private Stream _stream;
	private ushort _chunkSize;
	private ChunkConsumer _consumer;
	private uint _chunkCount;
	/// <summary>
	/// Stays uint.MaxValue until Process has run.
	/// </summary>
	private uint _handle = uint.MaxValue;

	internal StreamChunkWriter(Stream stream, FileAllocationBase allocation, ushort chunkSize, ChunkConsumer consumer) {
		_stream = stream;
		_allocation = allocation;
		_chunkSize = chunkSize;
		_consumer = consumer;
		// Rounds up, so a 10,000-byte stream in 4,096-byte chunks gives 3 chunks.
		_chunkCount = (uint)Math.Ceiling(_stream.Length / (double)_chunkSize);
	}

	public uint GetHandle() => _handle;

	public ulong GetLength() => (ulong)_stream.Length;

	public uint GetChunkCount() => _chunkCount;

	internal void Process() {
		_handle = _allocation.Allocate(GetChunkCount());
		BinaryReader reader = new BinaryReader(_stream);
		reader.BaseStream.Seek(0L, SeekOrigin.Begin);
		byte[] chunk;
		do {
			chunk = reader.ReadBytes(_chunkSize);
			_consumer.Write(chunk, _chunkSize, 0);
		} while (chunk.Length == _chunkSize);
	}
}
