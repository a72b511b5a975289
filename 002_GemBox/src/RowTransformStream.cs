/*
 * Filters each row and passes it with the base stream to the object held in encoder, reporting Lzw
 * as its compression type. SkipBytes creates that object from bbsj(), so it must run before the
 * first row; otherwise the row method dereferences a null field. Dispose5 releases it.
 */
#nullable disable

using System;
using System.IO;

internal sealed class RowTransformStream : BufferedStreamBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private gk encoder;

	public RowTransformStream(Stream stream, MemoryPoolBase pool, Int32 size, Int32 count, DecodeBuffer buffer)
		: base(stream, pool, size, count, buffer) { }

	[System.Runtime.CompilerServices.SpecialName]
	public override CompressionType2 GetCursor()
		=> CompressionType2.Lzw;

	public override void SkipBytes(Int32 count)
	{
		encoder = new gk(bbsj());
	}

	public override void __n29abe9e87ed86a5face41887(Span<Byte> row, Int32 rowLength)
	{
		if (bbsi() == DecodeBuffer.Horizontal)
			ScanlineFilters.aefv(row, bbsh(), bbsg());

		encoder.jqa(row, GetBaseStream());
	}

	protected override void Dispose5(Boolean disposing)
	{
		encoder?.Dispose();
	}
}
