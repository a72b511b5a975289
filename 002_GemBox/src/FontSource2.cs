/*
 * Reads a font naming table and looks up localized name strings by name id and culture. Load reads
 * a header of format, record count and storage offset, then the fixed records and, for format 1,
 * extra tag records, and afterwards seeks to each pending record's data at the storage offset plus
 * its own offset to read its payload. GetName prefers a Windows-platform record in the culture's
 * LCID, then US English, then any Windows record, then any record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class FontSource2 : ReservedBase
{
	internal FontSource2(PageEntry[] entries, string[] names)
	{
		this.entries = entries;
	}

	public string UniqueId(System.Globalization.CultureInfo culture)
	{
		return this.GetName(culture, 3);
	}

	public string FullName(System.Globalization.CultureInfo culture)
	{
		return this.GetName(culture, 4);
	}

	public string FamilyName(System.Globalization.CultureInfo culture)
	{
		return this.GetName(culture, 1);
	}

	public string SubfamilyName(System.Globalization.CultureInfo culture)
	{
		return this.GetName(culture, 2);
	}

	/// <summary>
	/// A Windows record in the requested LCID returns at once; otherwise, for de-DE (1031) with
	/// Windows records in 1033 and 1036, the 1033 one is used, and no matching record at all gives
	/// an empty string.
	/// </summary>
	public string GetName(System.Globalization.CultureInfo culture, NameId nameId)
	{
		int lcid = culture.LCID;
		PageEntry englishEntry = null;
		PageEntry windowsEntry = null;
		PageEntry firstEntry = null;
		foreach (PageEntry entry in this.entries)
		{
			if (entry.GetSource() == nameId)
			{
				if (firstEntry == null)
				{
					firstEntry = entry;
				}
				if (entry.GetOwner() == PlatformId.Windows)
				{
					if (windowsEntry == null)
					{
						windowsEntry = entry;
					}
					if (entry.GetIndex() == 1033)
					{
						if (englishEntry == null)
						{
							englishEntry = entry;
						}
					}
					if (entry.GetIndex() == lcid)
					{
						return entry.GetDisplayName();
					}
				}
			}
		}
		string name = englishEntry?.GetDisplayName();
		if (name == null)
		{
			name = windowsEntry?.GetDisplayName() ?? firstEntry?.GetDisplayName() ?? string.Empty;
		}
		return name;
	}

	public string GetName(System.Globalization.CultureInfo culture, ushort nameId)
	{
		return this.GetName(culture, (NameId)nameId);
	}

	public static FontSource2 Load(FontFile2 font)
	{
		ByteReader reader;
		// A missing table raises LabeledText rather than returning null.
		if (!font.TryOpenTable(ResourceStrings.ResolveString(1898439842), out reader))
		{
			throw new LabeledText(ResourceStrings.ResolveString(1898427923), ResourceStrings.ResolveString(1898439842));
		}
		FontSource2 result;
		using (reader)
		{
			result = FontSource2.Load(reader);
		}
		return result;
	}

	public static FontSource2 Load(ByteReader reader)
	{
		List<LookupEntry2> pending = new List<LookupEntry2>();
		ushort format = reader.lar();
		ushort count = reader.lar();
		ushort storageOffset = reader.lar();
		PageEntry[] entries = new PageEntry[(int)count];
		for (int i = 0; i < (int)count; i++)
		{
			entries[i] = PageEntry.aeis(reader);
			LookupEntry2 item = entries[i].ResolvedItem;
			if (item != null)
			{
				pending.Add(item);
			}
		}
		LookupEntry2[] tags = Array.Empty<LookupEntry2>();
		if (format == 1)
		{
			ushort tagCount = reader.lar();
			tags = new LookupEntry2[(int)tagCount];
			for (int j = 0; j < (int)tagCount; j++)
			{
				tags[j] = LookupEntry2.aogj(reader);
				pending.Add(tags[j]);
			}
		}
		// Payloads are read only after every fixed-size record, because each one needs a seek that
		// would otherwise lose the reader's place in the record list.
		foreach (LookupEntry2 entry in pending)
		{
			int position = (int)storageOffset + entry.aogf();
			reader.lag(position, SeekOrigin.Begin);
			entry.aogk(reader);
		}
		return new FontSource2(entries, tags?.Select((LookupEntry2 tag) => tag.aogg()).ToArray<string>() ?? Array.Empty<string>());
	}

	private readonly PageEntry[] entries;
}
