/*
 * Reads a font layout table into a script list, a feature list and a lookup list, and applies the
 * lookups to a glyph run. ApplyFeatures splits the run into script segments and renders each one
 * with a pipeline from ShaperFactory. For each pipeline item it then calls Prepare, ApplyLookupRun
 * and Finish in turn. TryGetFeatures picks lookups by going from the script entry to feature
 * indices, then to lookup indices. Each step that may add or remove glyphs is bracketed by count
 * checks, and the difference shifts the shared length and index values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed class ByteSource : ReservedBase
{
	private readonly CharMap scriptList;
	private readonly IfdDirectory featureList;
	private readonly ResourceTable2 lookupList;

	public ByteSource(CharMap scriptList, IfdDirectory featureList, ResourceTable2 lookupList)
	{
		this.scriptList = scriptList;
		this.featureList = featureList;
		this.lookupList = lookupList;
	}

	public CharMap LookupTable
	{
		get => scriptList;
	}

	public IfdDirectory GetFeatureList()
	{
		return featureList;
	}

	public ResourceTable2 GetGlyphMetrics()
	{
		return lookupList;
	}

	/// <summary>
	/// Returns null when the font lacks the table; the reader is disposed after parsing.
	/// </summary>
	public static ByteSource? ReadFromFont(FontFile2 font)
	{
		if (!font.TryOpenTable(ResourceStrings.ResolveString(1898421866), out ByteReader reader))
			return null;

		using (reader)
		{
			return ReadFromReader(reader);
		}
	}

	/// <summary>
	/// The major version is read and ignored; minor version 1 adds a 32-bit offset that is only
	/// skipped. Each list is then parsed from its 16-bit offset.
	/// </summary>
	internal static ByteSource ReadFromReader(ByteReader reader)
	{
		reader.ReadUInt16();
		ushort minorVersion = reader.ReadUInt16();
		ushort scriptListOffset = reader.ReadOffset16();
		ushort featureListOffset = reader.ReadOffset16();
		ushort lookupListOffset = reader.ReadOffset16();

		if (minorVersion == 1)
			reader.ReadOffset32();

		CharMap scripts = CharMap.Read(reader, scriptListOffset);
		IfdDirectory features = IfdDirectory.ReadDirectory(reader, featureListOffset);
		ResourceTable2 lookups = ResourceTable2.Read(reader, lookupListOffset);

		return new ByteSource(scripts, features, lookups);
	}

	public void ApplyFeatures(ShapingContext context, GlyphRun3 run)
	{
		// Both caps come from the starting glyph count, and operations is shared by every segment
		// and feature in this call.
		int maxCount = GlyphHelpers.ToFixed26Size(run.GetCount());
		int maxOperations = GlyphHelpers.ToFixed10Size(run.GetCount());
		int operations = 0;

		for (int index = 0; index < run.GetCount(); index++)
		{
			Script2 script = CodePoint.GetScript(run[index].GetCodePoint());
			int start = index;
			int length = 1;

			// The segment grows while scripts match or either side is neutral, and a leading
			// neutral glyph takes the next glyph's script, so neutral then Arabic glyphs form one
			// Arabic segment. It also stops once index reaches maxCount.
			while (index < run.GetCount() - 1)
			{
				Script2 nextScript = CodePoint.GetScript(run[index + 1].GetCodePoint());
				if (nextScript != script && !IsNeutral(script) && !IsNeutral(nextScript))
					break;

				if (IsNeutral(script))
					script = nextScript;

				index++;
				length++;

				if (index >= maxCount)
					break;
			}

			FourCharCode scriptTag = GetScriptTag(script);
			RenderPipeline pipeline = ShaperFactory.Create(script, scriptTag, run.GetShapingOptions());

			int countBefore = run.GetCount();
			pipeline.Render(run, start, length);
			// Keeps index on the segment's last glyph: a 4-glyph segment that gains 1 glyph gets
			// length 5 and index one further on.
			int delta = run.GetCount() - countBefore;
			index += delta;
			length += delta;

			IEnumerable<RenderItem> items = pipeline.EnumerateItems();
			var mark = new MarkContext(context, run, start, default(ParseContext2));

			foreach (RenderItem item in items)
			{
				countBefore = run.GetCount();
				item.Prepare(run, start, length);
				delta = run.GetCount() - countBefore;
				length += delta;
				index += delta;

				FourCharCode featureTag = item.GetFeatureTag();
				ApplyLookupRun(context, run, ref mark, in featureTag, script, start, ref length, ref index, ref countBefore, maxCount, maxOperations, ref operations);

				countBefore = run.GetCount();
				item.Finish(run, start, length);
				delta = run.GetCount() - countBefore;
				length += delta;
				index += delta;
			}
		}
	}

	internal void ApplyLookupRun(ShapingContext context, GlyphRun3 run, ref MarkContext mark, in FourCharCode featureTag, Script2 script, int start,
		ref int length, ref int index, ref int countBefore, int maxCount, int maxOperations, ref int operations)
	{
		// Each lookup runs over the whole segment before the next one starts.
		if (!TryGetFeatures(in featureTag, script, run.GetShapingOptions().GetFeatures(), out var lookups))
			return;

		foreach (var lookup in lookups)
		{
			FourCharCode tag = lookup.Item1;
			mark.Reset(start, lookup.Item3.GetContext());

			while (mark.GetPosition() < start + length)
			{
				// Either cap ends the whole call, not just this lookup. operations counts skipped
				// glyphs too; with maxOperations 2, steps at 0 and 1 run and the third returns.
				if (run.GetCount() >= maxCount || operations++ >= maxOperations)
					return;

				if (!HasFeature(run[mark.GetPosition()].GetFeatureFlags(), in tag))
				{
					mark.Advance();
				}
				else
				{
					countBefore = run.GetCount();
					// The span given is what remains of the segment from this position; mark then
					// moves one glyph on, whatever the lookup changed.
					lookup.Item3.MatchesAny(context, this, run, lookup.Item1, mark.GetPosition(), length - (mark.GetPosition() - start));
					mark.Advance();
					int delta = run.GetCount() - countBefore;
					length += delta;
					index += delta;
				}
			}
		}
	}

	internal bool TryGetFeatures(in FourCharCode featureTag, Script2 script,
		[NotNullWhen(true)] out List<(FourCharCode, ushort, RecordHandlerEntry)>? lookups)
	{
		// With no requested features, the fallback to every matching feature record is never used.
		return TryGetFeatures(in featureTag, script, Array.Empty<FourCharCode>(), out lookups);
	}

	private bool TryGetFeatures(in FourCharCode featureTag, Script2 script, IReadOnlyList<FourCharCode> requestedFeatures,
		[NotNullWhen(true)] out List<(FourCharCode, ushort, RecordHandlerEntry)>? lookups)
	{
		bool isRequested = ContainsTag(in featureTag, requestedFeatures);

		if (IsNeutral(script))
			script = Script2.Latin;

		// Without a script list only a requested tag gets lookups, taken from every feature record
		// with that tag; otherwise lookups is null and the result is false.
		if (LookupTable == null)
		{
			lookups = isRequested ? FindAllLookups(in featureTag) : null;
			return lookups?.Count > 0;
		}

		// The first script entry is the default, replaced by the first candidate tag for the
		// script that the list contains; neutral scripts use Latin's tags.
		FontSubtableSet subtables = LookupTable.GetFirst();
		FourCharCode[] scriptTags = ScriptTagTable.GetTags()[script];
		for (int i = 0; i < scriptTags.Length; i++)
		{
			if (LookupTable.TryGetValue((FourCharCode)scriptTags[i].GetValue(), out FontSubtableSet found))
			{
				subtables = found;
				break;
			}
		}

		RawIfdValue primary = subtables.PrimaryTable;
		// A non-null PrimaryTable is used alone; otherwise feature indices from all subtables are
		// gathered.
		lookups = primary != null ? CollectLookups(in featureTag, new[] { primary }) : CollectLookups(in featureTag, subtables.GetSubtables());

		if (lookups.Count == 0 && isRequested)
			lookups = FindAllLookups(in featureTag);

		return lookups.Count > 0;
	}

	private FourCharCode GetScriptTag(Script2 script)
	{
		if (LookupTable == null)
			return default;

		FourCharCode[] scriptTags = ScriptTagTable.GetTags()[script];
		for (int i = 0; i < scriptTags.Length; i++)
		{
			if (LookupTable.TryGetValue((FourCharCode)scriptTags[i].GetValue(), out FontSubtableSet _))
				return scriptTags[i];
		}

		return default;
	}

	private List<(FourCharCode, ushort, RecordHandlerEntry)> CollectLookups(in FourCharCode featureTag, RawIfdValue[] entries)
	{
		var result = new List<(FourCharCode, ushort, RecordHandlerEntry)>();

		for (int i = 0; i < entries.Length; i++)
		{
			ushort[] featureIndices = entries[i].GetData();
			for (int j = 0; j < featureIndices.Length; j++)
			{
				LookupTable2 feature = GetFeatureList().GetEntries()[featureIndices[j]];
				FourCharCode tag = feature.GetHeader();
				if (featureTag == tag)
				{
					foreach (ushort lookupIndex in feature.GetValues())
					{
						RecordHandlerEntry handler = GetGlyphMetrics().GetEntries()[lookupIndex];
						result.Add((tag, lookupIndex, handler));
					}
				}
			}
		}

		// Sorting by lookup index runs lookups in list order whichever feature added them;
		// duplicates stay. Example: 5 then 2 become 2, 5.
		result.Sort((x, y) => x.Item2 - y.Item2);
		return result;
	}

	private List<(FourCharCode, ushort, RecordHandlerEntry)> FindAllLookups(in FourCharCode featureTag)
	{
		var result = new List<(FourCharCode, ushort, RecordHandlerEntry)>();

		foreach (LookupTable2 feature in GetFeatureList().GetEntries())
		{
			if (feature.GetHeader() == featureTag)
			{
				foreach (ushort lookupIndex in feature.GetValues())
					result.Add((featureTag, lookupIndex, GetGlyphMetrics().GetEntries()[lookupIndex]));
			}
		}

		result.Sort((x, y) => x.Item2 - y.Item2);
		return result;
	}

	private static bool ContainsTag(in FourCharCode tag, IReadOnlyList<FourCharCode> tags)
	{
		for (int i = 0; i < tags.Count; i++)
		{
			if (tags[i] == tag)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Only a flag for the tag that is set counts; a glyph with no such flag is skipped.
	/// </summary>
	private static bool HasFeature(List<ReferenceFlag> flags, in FourCharCode tag)
	{
		for (int i = 0; i < flags.Count; i++)
		{
			ReferenceFlag flag = flags[i];
			if (flag.GetReference() == tag && flag.GetFlag())
				return true;
		}

		return false;
	}

	private static bool IsNeutral(Script2 script)
	{
		return script is Script2.Unknown or Script2.Common or Script2.Inherited;
	}
}
