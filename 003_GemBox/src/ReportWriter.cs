/*
 * Writes a source object as a series of sections through the base-class primitives. The order is
 * sheet header, preamble, an optional parent reference, document properties and three named
 * values. Row blocks and the two dictionaries follow when present, then the footer. Each optional
 * part is skipped when its data is null or empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;

#nullable enable

internal sealed class ReportWriter : ReportWriterBase
{
	internal ReportWriter(Stream stream)
		: base(stream)
	{
	}

	public void WriteReport(Encoding2 source)
	{
		WriteSheetHeader(source.Owner().amod().ToString(), source.Options());
		WriteWorkbookPreamble();
		if (source.Parent() != null)
		{
			tuk(source.Parent().Owner().amod());
			tua(StringTable.GetLabel(-535441435));
			ttt();
			ttt();
		}
		WriteDocumentProperties(source.Options());
		WriteNamedValue(PdfName.buvo(StringTable.GetLabel(-535441090)), source.Owner().amod());
		WriteNamedValue(PdfName.buvo(StringTable.GetLabel(-535441366)), CachedNumber.One);
		WriteNamedValue(PdfName.buvo(StringTable.GetLabel(-535441319)), source.IsGlobal() ? CachedNumber.One : CachedNumber.Zero);
		ttt();
		if (source.segments != null && source.segments.Length != 0)
		{
			WriteRowBlocks(source.segments);
		}
		if (source.localSymbols != null && source.localSymbols.Count > 0)
		{
			WriteDictionary(source.localSymbols, StringTable.GetLabel(-535441270), StringTable.GetLabel(-535441232));
		}
		if (source.items != null && source.items.Count > 0)
		{
			WriteDictionary(source.items, StringTable.GetLabel(-535441180), StringTable.GetLabel(-535441385));
		}
		WriteFooterSection();
	}

	/// <summary>
	/// Splits the entries into batches of at most 100. Each batch is written as its count, the open
	/// token, one line per key and value, and the close token. For 250 entries the batches are 100,
	/// 100 and 50; for exactly 200, the remaining &gt; 0 check prevents an empty third batch.
	/// </summary>
	private void WriteDictionary(IDictionary<ByteSegment, int> entries, string openToken, string closeToken)
	{
		int remaining = entries.Count;
		int batch = Math.Min(remaining, 100);
		remaining -= batch;
		tuh(batch);
		tua(openToken);
		ttt();
		foreach (KeyValuePair<ByteSegment, int> item in entries)
		{
			tur(item.Key, false, false);
			tuh(item.Value);
			ttt();
			batch--;
			if (batch == 0 && remaining > 0)
			{
				batch = Math.Min(remaining, 100);
				remaining -= batch;
				tua(closeToken);
				ttt();
				ttt();
				tuh(batch);
				tua(openToken);
				ttt();
			}
		}
		tua(closeToken);
		ttt();
		ttt();
	}
}
