/*
 * Reads records and property streams out of a compound storage through a Reader that uses a given
 * text encoding. It also resolves names against workbook collections, and when a direct match
 * fails it retries the name as re-decoded through a fixed list of code pages. CreateNameDefinition
 * ties these together: it looks names up, adds any missing entries, reads a record and then
 * deletes its stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

internal static class PartLoader
{
	/// <summary>
	/// These code pages are tried in this order. Each Encoding.GetEncoding call runs when the class
	/// is first used, so a code page the runtime cannot supply makes the type initializer fail.
	/// </summary>
	private static readonly IList<Encoding> codePageEncodings = new Encoding[]
	{
		Encoding.GetEncoding(1252), // WesternEuropean.
		Encoding.GetEncoding(874), // Thai.
		Encoding.GetEncoding(1250), // EasternEuropean.
		Encoding.GetEncoding(1251), // Cyrillic.
		Encoding.GetEncoding(1253), // Greek.
		Encoding.GetEncoding(1254), // Turkish.
		Encoding.GetEncoding(1255), // Hebrew.
		Encoding.GetEncoding(1256), // Arabic.
		Encoding.GetEncoding(1257), // Baltic.
		Encoding.GetEncoding(1258), // Vietnam.
		Encoding.GetEncoding(932), // Japanese.
		Encoding.GetEncoding(949), // Korean.
		Encoding.GetEncoding(936), // Simplified Chinese.
		Encoding.GetEncoding(950), // Traditional Chinese.
		Encoding.GetEncoding(1361), // Korean (Johab).
	};

	/// <summary>
	/// Only aho entries whose name starts with the prefix are passed to bptb. The out value from
	/// bptb is not used.
	/// </summary>
	private static void ProcessNamingEntries(CompoundStorage storage)
	{
		using(var reader = storage.GetDirectory().bptm()) {
			while(reader.MoveNext()) {
				ISortableItem pair = reader.Current;
				aho nvp = pair as aho;
				if(nvp != null && nvp.__ndb7735dc849f43f847aca5f1().StartsWith(@"_VIVA_NAMING_", StringComparison.Ordinal)) {
					ISortableItem streamEntry;
					storage.GetDirectory().bptb(pair, out streamEntry);
				}
			}
		}
	}

	/// <summary>
	/// The memory stream is disposed in finally even if reading throws. The Reader itself is not
	/// disposed here.
	/// </summary>
	private static void ReadRecord<T>(frj input, T output, Encoding encoding) where T : RecordBase2
	{
		var stream = new MemoryStream(input.bcub());
		try {
			var reader = new Reader(stream, encoding);
			output.__n0901b397232aadef4b66a7a3(reader);
		} finally {
			stream.Dispose();
		}
	}

	private static T LoadRecord<T>(frj input, Encoding encoding) where T : RecordBase2, new()
	{
		var output = new T();
		LoadRecord(input, output, encoding);
		return output;
	}

	private static void LoadRecord<T>(frj input, T output, Encoding encoding) where T : RecordBase2
	{
		using (var stream = cnc.aiid(new ArraySegment<byte>(input.bcub()))) {
			var reader = new Reader(stream, encoding);
			output.__n0901b397232aadef4b66a7a3(reader);
		}
	}

	/// <summary>
	/// The whole named stream is decoded as text with the given encoding before fuo.bdoh parses it.
	/// </summary>
	private static fuo ReadSummary(StreamProfileReader input, Encoding encoding)
	{
		return fuo.bdoh(encoding.GetString(input.atga().OpenStream(StringTable.GetLabel(-535150665)).bcub()));
	}

	/// <summary>
	/// Returns null when the stream is absent. Otherwise the reader and then the memory stream are
	/// disposed, even if parsing throws.
	/// </summary>
	private static cnm ReadDocumentSummary(StreamProfileReader input, Encoding encoding)
	{
		frj stream;
		if (!input.atga().TryOpenStream(StringTable.GetLabel(-535150683), out stream))
			return null;

		var a = new MemoryStream(stream.bcub());
		try {
			var reader = new Reader(a, encoding);
			try {
				return ChunkBase<cnm>.aikz(reader);
			} finally {
				((IDisposable)reader).Dispose();
			}
		} finally {
			a.Dispose();
		}
	}

	private static EntryCollection2 ReadUserDefinedProperties(StreamProfileReader input, Encoding encoding)
	{
		var stream = input.atga().OpenStream(StringTable.GetLabel(-535150635)).bcub();
		var a = new MemoryStream(stream);
		try {
			var reader = new Reader(a, encoding);
			try {
				return ChunkBase<EntryCollection2>.aikz(reader);
			} finally {
				((IDisposable)reader).Dispose();
			}
		} finally {
			a.Dispose();
		}
	}

	/// <summary>
	/// A direct case-insensitive match returns true. Otherwise the name is encoded with the given
	/// encoding and decoded with each code page in turn, and a hit returns false with that item. If
	/// nothing matches, result ends as default: a non-required lookup returns true, and a required
	/// one throws. ToDictionary throws if two items share a name ignoring case.
	/// </summary>
	private static bool FindByName<T>(ICollection<T> items, string name, Func<T, string> selector, bool required, Encoding encoding, out T result)
	{
		result = items.FirstOrDefault(item => selector(item).Equals(name, StringComparison.OrdinalIgnoreCase));
		if (result != null)
			return true;

		Dictionary<string, T> byName = items.ToDictionary(item => selector(item), StringComparer.OrdinalIgnoreCase);
		byte[] bytes = encoding.GetBytes(name);
		foreach (Encoding codePage in codePageEncodings) {
			string decoded = codePage.GetString(bytes);
			if (byName.TryGetValue(decoded, out result))
				return false;
		}
		if (!required)
			return true;
		throw new KeyNotFoundException(StringTable.GetLabel(-535150651) + name + StringTable.GetLabel(-535150605));
	}

	private static NameDefinition CreateNameDefinition(CompoundStorage storage, Workbook workbook, fuo.fut source, Encoding encoding)
	{
		string key = source.bdov();

		DefaultStyleSet styleSet;
		Item3 item;
		fuo.fuv format;
		// The non-short-circuit | makes all three lookups run so every out value is set. renamed
		// becomes true if any name matched only through a code page.
		bool renamed = !FindByName<DefaultStyleSet>(workbook.aiwn().atsz().bxmp(), key, (DefaultStyleSet s) => s.Theme.bwer(), true, encoding, out styleSet)
			| !FindByName<Item3>(workbook.aiwl().asrg().GetEntries(), key, (Item3 k) => k.bomu(), false, encoding, out item)
			| !FindByName<fuo.fuv>(workbook.aiwl().asre().bdnv(), key, (fuo.fuv f) => f.bdpt(), false, encoding, out format);

		// styleSet cannot be null here, because its lookup is required and throws instead of
		// returning without a match.
		if (item == null)
		{
			item = new Item3(key, styleSet.GetNumberFormats().cbej());
			workbook.aiwl().asrg().GetEntries().Add(item);
		}
		if (format == null)
		{
			format = fuo.fuv.bdqf(key);
			workbook.aiwl().asre().bdnv().Add(format);
		}
		ldm preset = new ldm(styleSet.GetFills().bkfl());
		// The stream must be read before DeleteEntry removes it.
		ReadRecord<ldm>(storage.OpenStream(styleSet.GetNumberFormats().cbej()), preset, encoding);
		storage.DeleteEntry(styleSet.GetNumberFormats().cbej());
		NameDefinition definition = new NameDefinition(preset, styleSet, item, source, format);
		if (renamed)
		{
			definition.ybk(styleSet.GetNumberFormats().cbej());
		}
		return definition;
	}

	public delegate NamedItem ItemFactory(fuo.fut source);
}
