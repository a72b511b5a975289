/*
 * Reads row records once and stores them as deflate-compressed blocks keyed by header value
 * divided by 100. A block is decompressed only when LoadBlock is asked for it, and each header's
 * row formatting is then applied to the worksheet row it names.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Keeps row records compressed in blocks of one hundred rows and loads a block on demand.
/// </summary>
internal sealed class CompressedRowCache2 : CachedCellList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly WorksheetLoader loader;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ExcelWorksheet worksheet;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<int, byte[]> compressedBlocks = new Dictionary<int, byte[]>();

	public CompressedRowCache2(ContentReader reader, WorksheetLoader loader, ExcelWorksheet worksheet) : base(worksheet)
	{
		this.loader = loader;
		this.worksheet = worksheet;
		CompressBlocks(reader);
	}

	private void CompressBlocks(ContentReader reader)
	{
		MemoryStream buffer = null;
		DeflateStream deflate = null;
		BinaryBitWriter writer = null;
		int blockIndex = -1;
		int maxRowIndex = 0;

		foreach (RecordBase4 record in reader)
		{
			if (record is HeaderBlock2 header)
			{
				maxRowIndex = Math.Max(maxRowIndex, header.GetWidth());

				// A new block starts only when a header reaches the boundary past the open block.
				// With block 1 open, width 250 meets 200 and opens block 2, while a later width
				// 150 stays in block 2.
				if (header.GetWidth() >= (blockIndex + 1) * 100)
				{
					if (buffer != null)
					{
						writer.Flush();
						// Disposing the deflate stream flushes its last data, and leaveOpen keeps
						// the buffer readable for ToArray.
						deflate.Dispose();
						compressedBlocks[blockIndex] = buffer.ToArray();
					}

					blockIndex = header.GetWidth() / 100;
					buffer = new MemoryStream();
					deflate = new DeflateStream(buffer, System.IO.Compression.CompressionMode.Compress, true);
					writer = new BinaryBitWriter(new BinaryWriter(deflate));
				}

				record.WriteTo(writer, true);
			}
			else if (record is EndRecord)
			{
				if (buffer != null)
				{
					writer.Flush();
					deflate.Dispose();
					compressedBlocks[blockIndex] = buffer.ToArray();
				}

				// One past the largest header value seen, or 1 when no header came.
				CachedCount = maxRowIndex + 1;
				return;
			}
			else if (writer != null)
			{
				// Non-header records join the open block; any that come before the first header
				// are dropped.
				record.WriteTo(writer, true);
			}
		}
	}

	protected override void LoadBlock(int blockIndex)
	{
		// A block index that never received data loads nothing.
		if (!compressedBlocks.TryGetValue(blockIndex, out var data))
			return;

		using (var buffer = new MemoryStream(data))
		using (var deflate = new DeflateStream(buffer, System.IO.Compression.CompressionMode.Decompress, true))
		{
			var records = new ContentReader(RecordStreamReader.ReadRecords(deflate));

			foreach (RecordBase4 record in records)
			{
				if (record is HeaderBlock2 header)
				{
					ExcelRow row = worksheet.Rows[header.GetWidth()];
					loader.ApplyRowFormat(records, header, row);
				}
			}
		}
	}
}
