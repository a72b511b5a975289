/*
 * Wraps bytes as either a whole array or a slice of one, always reached through GetSegment. It
 * exposes them for copying to a stream or as a read-only stream.
 */
#pragma warning disable
using System;
using System.IO;
using GemBox.Binary;

internal abstract partial class ByteData : ContentStreamOpener
{
	internal abstract ByteSegment GetSegment();

	protected ByteData()
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string DebuggerDisplayValue
	{
		get
		{
			return FormatHelper.FormatText(StringTable.GetLabel(-535547603), new object[]
			{
				this.GetSegment().zqb()
			});
		}
	}

	private DebuggerByteArray GetDebuggerItems()
	{
		return new DebuggerByteArray(this.GetSegment());
	}

	public static ByteData FromStream(Stream stream)
	{
		return new ByteData.ArrayByteData(StreamExtensions5.AsMemoryStream(stream, true).ToArray());
	}

	public static ByteData FromArray(byte[] data)
	{
		return new ByteData.ArrayByteData(data);
	}

	public static ByteData FromSegment(ByteSegment segment)
	{
		// Only a segment that starts at 0 and whose zpy equals the array length is wrapped as a
		// whole array; any other segment goes to SegmentByteData.
		if (segment.zpx == 0 && segment.zpy == segment.zpz.Length)
		{
			return new ByteData.ArrayByteData(segment.zpz);
		}
		return new ByteData.SegmentByteData(segment);
	}

	public void CopyTo(Stream stream)
	{
		ByteSegment segment = this.GetSegment();
		stream.Write(segment.zpz, segment.zpx, segment.zqb());
	}

	public Stream AsStream()
	{
		ByteSegment segment = this.GetSegment();
		// The MemoryStream is built over the segment's own buffer with writing disabled, so no
		// bytes are copied and writes through the stream throw.
		return new MemoryStream(segment.zpz, segment.zpx, segment.zqb(), false);
	}

	public sealed override Stream AsStream(ExpressionBase groupPartMap)
	{
		return this.AsStream();
	}

	static ByteData()
	{
		// Empty is one shared instance over a zero-length array.
		ByteData.Empty = new ByteData.ArrayByteData(Array.Empty<byte>());
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly ByteData Empty;
}
