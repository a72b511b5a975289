/*
 * Holds the records of a font name table and picks the best string for a given name ID and
 * culture. Load reads the header, the name records and, for version 1, the language-tag records.
 * It then seeks to each record's string in the storage area and reads its text. The
 * culture-specific getters all funnel into GetLocalizedName.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

internal sealed class NameTable : ProtectedBase
{
	private readonly NameRecord[] records;

	internal NameTable(NameRecord[] records, string[] names) : base() => this.records = records;

	public string GetUniqueId(CultureInfo culture) => GetLocalizedName(culture, FontNameId.UniqueId);

	public string GetFullName(CultureInfo culture) => GetLocalizedName(culture, FontNameId.FullName);

	public string GetFamilyName(CultureInfo culture) => GetLocalizedName(culture, FontNameId.FamilyName);

	public string GetSubfamilyName(CultureInfo culture) => GetLocalizedName(culture, FontNameId.SubfamilyName);

	/// <summary>
	/// A Windows record whose language equals the culture's LCID is returned at once. Failing that,
	/// the order is the first Windows record with language 1033, then the first Windows record,
	/// then the first record of any platform, then an empty string. Example: with a non-Windows
	/// record, a Windows 1033 record and a Windows 1031 record, LCID 1031 returns the third and
	/// LCID 1036 returns the second.
	/// </summary>
	public string GetLocalizedName(CultureInfo culture, FontNameId nameId)
	{
		NameRecord localDescriptionRecord = null,
			windowsDescriptionRecord = null,
			firstDescriptionRecord = null;
		var lcid = culture.LCID;
		foreach (var descriptionRecord in records)
		{
			if (descriptionRecord.GetNameId() != nameId)
				continue;

			firstDescriptionRecord ??= descriptionRecord;
			if (descriptionRecord.GetPlatformId() != CharacterEncodingPlatform.Windows)
				continue;

			windowsDescriptionRecord ??= descriptionRecord;
			if (descriptionRecord.GetLanguageId() == 1033)
				localDescriptionRecord ??= descriptionRecord;
			if (descriptionRecord.GetLanguageId() == lcid)
				return descriptionRecord.GetText();
		}

		return localDescriptionRecord?.GetText()
			?? windowsDescriptionRecord?.GetText()
			?? firstDescriptionRecord?.GetText()
			?? string.Empty;
	}

	public string GetLocalizedName(CultureInfo culture, ushort nameId) => GetLocalizedName(culture, (FontNameId)nameId);

	public static NameTable Load(Archive archive)
	{
		// A missing table entry throws ParseFailure, and the stream is disposed once Load returns.
		if (!archive.TryOpen(StringTable.Get(-1060723753), out BinaryStreamReader stream))
			throw new ParseFailure(StringTable.Get(-1060728736), StringTable.Get(-1060723753));
		using var _ = stream;
		return Load(stream);
	}

	public static NameTable Load(BinaryStreamReader reader)
	{
		StringRecord[] stringSet;
		var headerEntries = new List<StringRecord>();

		// Header
		var minorVersion = reader.ReadUInt16(); // UInt16
		var count = reader.ReadUInt16(); // UInt16
		var stringOffset = reader.ReadUInt16(); // UInt16

		var entries = new NameRecord[count];
		// Only records that expose a non-null Entry have their text read later.
		for (var counter = 0; counter < count; counter++)
		{
			entries[counter] = NameRecord.Read(reader);
			var language = entries[counter].Entry;
			if (language != null)
				headerEntries.Add(language);
		}

		if (minorVersion == 1)
		{
			var langTagCount = reader.ReadUInt16(); // UInt16
			stringSet = new StringRecord[langTagCount];
			for (var counter = 0; counter < langTagCount; counter++)
			{
				stringSet[counter] = StringRecord.Read(reader);
				headerEntries.Add(stringSet[counter]);
			}
		}
		else
		{
			stringSet = Array.Empty<StringRecord>();
		}

		// Seeks are measured from the start of the stream, so the string offsets assume the table
		// begins at position 0 of the reader. Each entry's text starts at stringOffset plus its
		// GetHeight value; with stringOffset 100 and a value of 20, the read starts at byte 120.
		foreach (var entry in headerEntries)
		{
			var stringOffsetStartPosition = stringOffset + entry.GetHeight();
			reader.Seek(stringOffsetStartPosition, SeekOrigin.Begin);
			entry.ReadText(reader);
		}

		var table = new NameTable(
			entries,
			stringSet?.Select(p => p.GetText()).ToArray() ?? Array.Empty<string>()
		);
		return table;
	}
}
