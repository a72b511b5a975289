/*
 * Writes a CmapSubtable through the inherited egv calls: first a fixed series of resource-string
 * items, then qgq when it is non-empty, then the mdc mappings when there are any, finished by
 * auys.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class DocumentWriter : egv
{
	internal DocumentWriter(Stream a)
		: base(a)
	{ }

	public void WriteDocument(CmapSubtable a)
	{
		aayr(ResourceStrings.GetString(-1864711773));
		aayr(ResourceStrings.GetString(-1864711807));
		aayr(ResourceStrings.GetString(-1864711713));
		aayr(ResourceStrings.GetString(-1864712092));
		aayr(ResourceStrings.GetString(-1864712099));
		aayo();
		auyr();
		auyu(Utf8Sequence.FromString(ResourceStrings.GetString(-1864710240)), CachedNumber.FromInt32(2));
		aayo();

		if (a.qgq != null && a.qgq.Length != 0)
			auyv(a.qgq);

		if (a.mdc != null && a.mdc.Count > 0)
			WriteMappings(a.mdc, ResourceStrings.GetString(-1864710267), ResourceStrings.GetString(-1864710157));

		auys();
	}

	/// <summary>
	/// Emits the pairs in blocks of at most 100, each opened with aazc(count) and b and closed with
	/// c. For 250 entries the blocks hold 100, 100 and 50. A new block opens only while entries
	/// remain, so the last block is closed after the loop.
	/// </summary>
	private void WriteMappings(IDictionary<ByteSlice, ByteSlice> a, string b, string c)
	{
		int remaining = a.Count;
		int blockCount = Math.Min(remaining, 100);
		remaining -= blockCount;
		aazc(blockCount);
		aayv(b);
		aayo();

		foreach (KeyValuePair<ByteSlice, ByteSlice> pair in a)
		{
			aazm(pair.Key, false, false);
			aazm(pair.Value, false, false);
			aayo();
			blockCount--;

			if (blockCount == 0 && remaining > 0)
			{
				blockCount = Math.Min(remaining, 100);
				remaining -= blockCount;
				aayv(c);
				aayo();
				aayo();
				aazc(blockCount);
				aayv(b);
				aayo();
			}
		}

		aayv(c);
		aayo();
		aayo();
	}
}
