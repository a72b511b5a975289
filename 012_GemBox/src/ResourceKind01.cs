/*
 * Parses a font's name table into records and looks up localized strings by name id, falling back
 * in steps when the requested language is absent. Parse reads the header and the records, reads
 * the language tag records for format 1 only, and then seeks to load every text before the object
 * is built.
 */
using System.Linq;

/// <summary>
/// Holds the parsed name records. The languageTags constructor argument is not stored.
/// </summary>
internal sealed class ResourceKind01 : ResourceBase
{
	private readonly NameRecord3[] records;
	internal ResourceKind01(NameRecord3[] records, string[] languageTags)
	{
		this.records = records;
	}

	public string GetUniqueId(System.Globalization.CultureInfo culture)
	{
		return this.GetLocalizedName(culture, NameId.UniqueId);
	}

	public string GetFullName(System.Globalization.CultureInfo culture)
	{
		return this.GetLocalizedName(culture, NameId.FullName);
	}

	public string GetFamilyName(System.Globalization.CultureInfo culture)
	{
		return this.GetLocalizedName(culture, NameId.FamilyName);
	}

	public string GetSubfamilyName(System.Globalization.CultureInfo culture)
	{
		return this.GetLocalizedName(culture, NameId.SubfamilyName);
	}

	/// <summary>
	/// Scans records in table order. The first Windows-platform record whose language equals the
	/// culture's LCID is returned at once. Failing that, the result is the first Windows record in
	/// language 1033, then the first Windows record, then the first record of that id, and finally
	/// an empty string. For example, de-DE (1031) with only 1033 and Mac records yields the 1033
	/// text.
	/// </summary>
	public string GetLocalizedName(System.Globalization.CultureInfo culture, NameId nameId)
	{
		int lcid = culture.LCID;
		NameRecord3 english = null, windows = null, any = null;
		foreach (NameRecord3 record in this.records)
		{
			if (record.GetNameId() == nameId)
			{
				if (any == null)
				{
					any = record;
				}

				if (record.GetPlatformId() == FontHeader.Windows)
				{
					if (windows == null)
					{
						windows = record;
					}

					if (record.GetLanguageId() == 1033 && english == null)
					{
						english = record;
					}

					if (record.GetLanguageId() == lcid)
					{
						return record.GetText();
					}
				}
			}
		}

		return english?.GetText() ?? windows?.GetText() ?? any?.GetText() ?? string.Empty;
	}

	public string GetLocalizedName(System.Globalization.CultureInfo culture, ushort nameId)
	{
		// Lets callers pass a raw numeric id, which is cast directly to NameId.
		return this.GetLocalizedName(culture, (NameId) nameId);
	}

	public static ResourceKind01 Parse(FontReader fontReader)
	{
		// A font without the table throws InvalidTableException, and the opened table is disposed
		// once parsing finishes.
		if (!fontReader.TryOpenTable(StringResources.GetString(1104342652), out BigEndianReader table))
		{
			throw new InvalidTableException(StringResources.GetString(1104314543), StringResources.GetString(1104342652));
		}

		using (table)
		{
			return ResourceKind01.Parse(table);
		}
	}

	public static ResourceKind01 Parse(BigEndianReader reader)
	{
		// The header is three big-endian 16-bit values: the format, the record count and the
		// storage offset.
		ushort format = reader.ReadUInt16();
		ushort count = reader.ReadUInt16();
		ushort storageOffset = reader.ReadUInt16();
		NameRecord3[] records = new NameRecord3[count];
		System.Collections.Generic.List<NameRecord2> textRecords = new System.Collections.Generic.List<NameRecord2>();
		for (int i = 0; i < count; i++)
		{
			records[i] = NameRecord3.Read(reader);
			NameRecord2 languageTag = records[i].LanguageTag;
			if (languageTag != null)
			{
				textRecords.Add(languageTag);
			}
		}

		NameRecord2[] languageTags = System.Array.Empty<NameRecord2>();
		// Only format 1 has a count of language tag records after the name records; for any other
		// format the list stays empty.
		if (format == 1)
		{
			ushort tagCount = reader.ReadUInt16();
			languageTags = new NameRecord2[tagCount];
			for (int i = 0; i < tagCount; i++)
			{
				languageTags[i] = NameRecord2.Read(reader);
				textRecords.Add(languageTags[i]);
			}
		}

		foreach (NameRecord2 textRecord in textRecords)
		{
			// Each text is loaded from storageOffset plus the record's GetEncodingId value,
			// measured from the start of the table. Loading waits until all records are read,
			// because the seeks move the reader away from the record list.
			int offset = storageOffset + textRecord.GetEncodingId();
			reader.Seek(offset, System.IO.SeekOrigin.Begin);
			textRecord.LoadText(reader);
		}

		return new ResourceKind01(records, languageTags == null ? System.Array.Empty<string>() : (from tag in languageTags
		select tag.GetText()).ToArray<string>());
	}
}
