/*
 * Keeps a pixel-format value, a byte array and palette metadata on a surface base with blending
 * off, and static helpers flatten chunked vertex or pixel lists into one byte span.
 */
using System;
using System.Buffers;
using System.Runtime.InteropServices;

internal sealed partial class BufferSerializer : BufferBase
{
	public BufferSerializer(Orientation pixelFormat, Surface instance, int width, int height, byte[] bytes, Palette metadata)
		: base(instance, width, height, BlendMode.None)
	{
		this.pku = pixelFormat;
		this.pkv = bytes;
		this.pkw = metadata;
	}

	private static void CopyToBytes(Span<byte> c, ChunkList<Vertex> d)
	{
		// Chunks are copied as raw bytes at running offset j, so c must hold their total size.
		for (int i = 0, j = 0; i < d.rlm(); i++)
		{
			var b = MemoryMarshal.AsBytes(d.rls(i));
			b.CopyTo(c.Slice(j));
			j += b.Length;
		}
	}

	private static void CopyToBytes(Span<byte> c, ChunkList<Pixel> d)
	{
		for (int i = 0, j = 0; i < d.rlm(); i++)
		{
			var b = MemoryMarshal.AsBytes(d.rls(i));
			b.CopyTo(c.Slice(j));
			j += b.Length;
		}
	}

	protected override void OnFinished(bool c)
	{
		// Do nothing.
	}
}
