/*
 * Collects files that match a search pattern from the given folder and from a folder under the
 * user's local application data. Paths are de-duplicated without regard to case. The files are
 * returned as a single SlotSource keyed by the given folder's URI. Best and fallback lookups first
 * try a named slot and defer to the base class when that slot is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;

#nullable enable
internal sealed class FontFolderSource : PlatformProbe
{
	readonly string nem;

	internal FontFolderSource(string directory)
	{
		nem = directory;
	}

	internal override IEnumerable<SlotSource> EnumerateItems()
	{
		// With OrdinalIgnoreCase, a path found twice in different casing is added once. The first
		// one found, from the given folder, is the one kept.
		Dictionary<string, StreamSource2> fioFonts = new Dictionary<string, StreamSource2>(StringComparer.OrdinalIgnoreCase);
		CollectResources(GetFiles(nem, StringTable.GetLabel(-535571457)), fioFonts);
		string str = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetLabel(-535398018));
		CollectResources(GetFiles(str + StringTable.GetLabel(-535623997), StringTable.GetLabel(-535571457)), fioFonts);
		// new Uri with UriKind.Absolute throws if the directory string is not an absolute path.
		return new SlotSource[1]
		{
			new SlotSource(new Uri(nem, UriKind.Absolute), fioFonts.Values)
		};
	}

	internal override ElementBase2 ResolveBest(SlotEnumerable slots)
	{
		return slots[StringTable.GetLabel(-535630068)] ?? base.ResolveBest(slots);
	}

	internal override ElementBase2 ResolveFallback(SlotEnumerable slots)
	{
		return slots[StringTable.GetLabel(-535398244)] ?? base.ResolveFallback(slots);
	}

	static string[] GetFiles(string path, string searchPattern)
	{
		// A missing folder yields an empty list instead of an exception.
		if (!Directory.Exists(path))
		{
			return System.Array.Empty<string>();
		}
		return Directory.GetFiles(path, searchPattern, SearchOption.TopDirectoryOnly);
	}

	static void CollectResources(IList<string> filePaths, Dictionary<string, StreamSource2> fioFonts)
	{
		foreach (string filePath in filePaths)
		{
			// Skips paths already collected, paths rejected by fpd.bcle, and files that no longer
			// exist.
			if (fioFonts.ContainsKey(filePath) || !fpd.bcle(filePath) || !File.Exists(filePath))
			{
				continue;
			}

			fioFonts.Add(filePath, new FileStreamSource(filePath));
		}
	}
}
