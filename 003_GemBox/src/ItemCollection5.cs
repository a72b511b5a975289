/*
 * Holds the glyph entries of one TextStyle2 in list order; each entry ties a source index to a
 * GlyphInfo2, a scale and the GlyphRuns produced for it from font data. AppendItems adds one entry
 * per rule item, SplitItems replaces matched entries with one entry per substitute glyph, and
 * ApplyTransform and ApplyOffset then move or resize the runs in place. Both building methods
 * return false when a non-ignorable code point got no real glyph. Most readers address entries by
 * list position, while TryGetGroup gathers them by source index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class ItemCollection5 : IGlyphItemCollection
{
	private readonly TextStyle2 owner;
	/// <summary>
	/// Every entry holds at least one GlyphRun, because both adding paths skip empty run lists; the
	/// GetParts()[0] reads in SplitItems and IsOwnedBy rely on this.
	/// </summary>
	private readonly List<ItemEntry> entries = new List<ItemEntry>();

	public ItemCollection5(TextStyle2 owner)
	{
		this.owner = owner;
	}

	public int GetCount()
	{
		return entries.Count;
	}

	public TextStyle2 GetOwnerNode()
	{
		return owner;
	}

	/// <summary>
	/// The argument is a position in the entry list, not the source index stored in the entry.
	/// </summary>
	public GlyphInfo2 this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get { return entries[index].GetItem(); }
	}

	/// <summary>
	/// Also returns the source index of the entry, which several entries can share after
	/// SplitItems.
	/// </summary>
	internal GlyphInfo2 GetItemAt(int index, out int entryIndex)
	{
		ItemEntry entry = entries[index];
		entryIndex = entry.GetIndex();
		return entry.GetItem();
	}

	internal IReadOnlyList<GlyphRun> GetEntryContents(int index)
	{
		return entries[index].GetParts();
	}

	/// <summary>
	/// Appends without checking for an existing feature with the same tag.
	/// </summary>
	public void AddPart(int index, FeatureToggle feature)
	{
		entries[index].GetItem().GetFeatures().Add(feature);
	}

	/// <summary>
	/// Only the first feature with a matching tag changes; with no match the list is left as it
	/// was.
	/// </summary>
	public void EnablePart(int index, FourCharTag tag)
	{
		List<FeatureToggle> features = entries[index].GetItem().GetFeatures();
		for (int i = 0; i < features.Count; i++)
		{
			FeatureToggle feature = features[i];
			if (feature.GetTag() == tag)
			{
				feature.SetEnabled(true);
				// The changed copy is stored back so the list holds the new state even when
				// FeatureToggle is a value type.
				features[i] = feature;
				return;
			}
		}
	}

	public void DisablePart(int index, FourCharTag tag)
	{
		List<FeatureToggle> features = entries[index].GetItem().GetFeatures();
		for (int i = 0; i < features.Count; i++)
		{
			FeatureToggle feature = features[i];
			if (feature.GetTag() == tag)
			{
				feature.SetEnabled(false);
				features[i] = feature;
				return;
			}
		}
	}

	/// <summary>
	/// Collects the runs of the first contiguous block of entries whose source index equals index;
	/// for entries with indexes 3, 5, 5, 7 and index 5, the runs of the two middle entries are
	/// returned.
	/// </summary>
	public bool TryGetGroup(int index, out float scale, out bool vertical, [NotNullWhen(true)] out IReadOnlyList<GlyphRun> runs)
	{
		List<GlyphRun> group = new List<GlyphRun>();
		scale = 0f;
		vertical = false;
		foreach (ItemEntry entry in entries)
		{
			if (entry.GetIndex() == index)
			{
				vertical = entry.GetItem().IsVertical();
				scale = entry.GetScale();
				group.AddRange(entry.GetParts());
			}
			else if (group.Count > 0)
			{
				// Stops at the first different index after a match, so a later block with the same
				// index is not included.
				break;
			}
		}
		// On false, runs is an empty list rather than null; scale and vertical come from the last
		// matching entry.
		runs = group;
		return group.Count > 0;
	}

	/// <summary>
	/// Replaces each entry that the rules match by source index with one entry per replacement
	/// glyph, built from font runs, and removes entries the rules do not match.
	/// </summary>
	public bool SplitItems(FontFace font, RuleCollection rules)
	{
		SheetDataBase data = font.GetData();
		TextDirection3 direction = GetOwnerNode().GetEffects();
		ColrFormat colrFormat = GetOwnerNode().GetColrFormat();
		bool missingGlyph = false;
		List<int> unmatched = new List<int>();

		for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
		{
			ItemEntry entry = entries[entryIndex];
			// Entries whose first run already has a non-default render mode are left untouched.
			if (entry.GetParts()[0].GetRenderMode() != default)
				continue;

			int index = entry.GetIndex();
			float scale = entry.GetScale();
			if (!rules.TryGetItems(index, out IReadOnlyList<GlyphInfo2> replacements))
			{
				// Unmatched positions are removed after the loop so the walk over entries is not
				// disturbed.
				unmatched.Add(entryIndex);
				continue;
			}

			int inserted = 0;
			for (int i = 0; i < replacements.Count; i++)
			{
				GlyphInfo2 replacement = replacements[i];
				ushort glyphId = replacement.GetGlyphId();
				CodePoint codePoint = replacement.GetCodePoint();
				List<GlyphRun> runs = new List<GlyphRun>(replacements.Count);
				ScriptPosition3 position = replacement.GetSource().GetPosition();
				Geometry geometry = replacement.GetSource().GetGeometry();
				foreach (GlyphRun run in data.GetRuns(codePoint, glyphId, position, geometry, direction, colrFormat))
				{
					// A default render mode on a non-ignorable code point marks a missing glyph
					// and ends this replacement's runs; runs gathered before it are still used.
					if (run.GetRenderMode() == default && !CodePoint.IsIgnorable(codePoint))
					{
						missingGlyph = true;
						break;
					}
					runs.Add(run.WithSource(replacement.GetSource()));
				}

				// A replacement that yields no runs is dropped; if all of them do, the original
				// entry stays in place.
				if (runs.Count == 0)
					continue;

				// The original entry is removed only once the first replacement with runs is
				// found.
				if (inserted == 0)
					entries.RemoveAt(entryIndex);

				// The new item's box is as wide and as tall as the largest advance among its runs.
				ushort width = 0;
				ushort height = 0;
				foreach (GlyphRun run in runs)
				{
					width = Math.Max(width, run.GetAdvanceWidth());
					height = Math.Max(height, run.GetAdvanceHeight());
				}

				// The first replacement takes the removed entry's position and each later one goes
				// right after the previous: an entry at position 2 with three replacements becomes
				// positions 2, 3 and 4, and the outer loop resumes at 5.
				entryIndex += Math.Min(inserted, 1);
				GlyphInfo2 info = new GlyphInfo2(replacement, true);
				info.SetBounds(new BoundsRect(0, 0, width, height));
				entries.Insert(entryIndex, new ItemEntry(index, info, scale, runs.ToArray()));
				inserted++;
			}
		}

		// Removal runs from the highest position down, and insertions only happen at or after the
		// current position, so every recorded position still points at its entry.
		for (int i = unmatched.Count - 1; i >= 0; i--)
			entries.RemoveAt(unmatched[i]);

		return !missingGlyph;
	}

	/// <summary>
	/// Appends one entry per rule item, with runs from the font data and the font size as scale.
	/// </summary>
	public bool AppendItems(FontFace font, RuleCollection rules)
	{
		bool missingGlyph = false;
		SheetDataBase data = font.GetData();
		TextDirection3 direction = GetOwnerNode().GetEffects();
		ColrFormat colrFormat = GetOwnerNode().GetColrFormat();

		for (int i = 0; i < rules.Count(); i++)
		{
			GlyphInfo2 item = rules.GetItemAt(i, out int index);
			CodePoint codePoint = item.GetCodePoint();
			ushort glyphId = item.GetGlyphId();
			List<GlyphRun> runs = new List<GlyphRun>();
			ScriptPosition3 position = item.GetSource().GetPosition();
			Geometry geometry = item.GetSource().GetGeometry();
			bool vertical = RuleMatcher.IsVertical(codePoint, direction);
			foreach (GlyphRun run in data.GetRuns(codePoint, glyphId, position, geometry, direction, colrFormat))
			{
				// Unlike SplitItems, a missing glyph is flagged but its run is still kept and the
				// loop goes on.
				if (run.GetRenderMode() == default && !CodePoint.IsIgnorable(codePoint))
					missingGlyph = true;
				runs.Add(run.WithSource(item.GetSource()));
			}

			if (runs.Count == 0)
				continue;

			GlyphRun[] parts = runs.ToArray();
			GlyphInfo2 info = new GlyphInfo2(item, true);
			// Only the advance along the text direction is set: vertical text gets height from the
			// first run and width 0, horizontal text the reverse.
			if (vertical)
				info.SetBounds(new BoundsRect(0, 0, 0, parts[0].GetAdvanceHeight()));
			else
				info.SetBounds(new BoundsRect(0, 0, parts[0].GetAdvanceWidth(), 0));
			entries.Add(new ItemEntry(index, info, font.GetSize(), parts));
		}

		return !missingGlyph;
	}

	/// <summary>
	/// Pushes the item's dirty position or size onto the matching runs; with neither flag set
	/// nothing changes.
	/// </summary>
	public void ApplyTransform(SheetDataBase data, int index)
	{
		GlyphInfo2 item = this[index];
		bool positionDirty = item.GetBounds().IsPositionDirty();
		bool sizeDirty = item.GetBounds().IsSizeDirty();
		if (!positionDirty && !sizeDirty)
			return;

		ushort glyphId = item.GetGlyphId();
		foreach (GlyphRun run in entries[index].GetParts())
		{
			// Only runs for the item's own glyph and from the same SheetDataBase instance,
			// compared by reference, are changed.
			if (run.GetGlyphIndex() != glyphId || !ReferenceEquals(data, run.GetFont()))
				continue;

			if (positionDirty)
				run.Translate((short)item.GetBounds().GetX(), (short)item.GetBounds().GetY());

			if (sizeDirty)
			{
				run.SetWidth((ushort)item.GetBounds().GetWidth());
				run.SetHeight((ushort)item.GetBounds().GetHeight());
			}
		}
	}

	/// <summary>
	/// Shifts the matching runs of one entry; the Y offset applies only to runs whose character is
	/// vertical in the owner's direction, and horizontal runs get 0.
	/// </summary>
	public void ApplyOffset(SheetDataBase data, int index, ushort glyphId, short offsetX, short offsetY)
	{
		TextDirection3 direction = GetOwnerNode().GetEffects();
		foreach (GlyphRun run in entries[index].GetParts())
		{
			if (run.GetGlyphIndex() == glyphId && ReferenceEquals(data, run.GetFont()))
				run.Shift(offsetX, RuleMatcher.IsVertical(run.GetCharacter(), direction) ? offsetY : (short)0);
		}
	}

	/// <summary>
	/// Compares only the font of the entry's first run, by reference.
	/// </summary>
	public bool IsOwnedBy(SheetDataBase data, int index)
	{
		return ReferenceEquals(entries[index].GetParts()[0].GetFont(), data);
	}

	/// <summary>
	/// Mutable holder linking a source index, its glyph info, a scale and the runs drawn for it.
	/// </summary>
	private sealed class ItemEntry
	{
		private int index;
		private GlyphInfo2 item;
		private float scale;
		private GlyphRun[] parts;

		public ItemEntry(int index, GlyphInfo2 item, float scale, GlyphRun[] parts)
		{
			SetIndex(index);
			SetItem(item);
			SetScale(scale);
			SetParts(parts);
		}

		public int GetIndex()
		{
			return index;
		}

		public void SetIndex(int value)
		{
			index = value;
		}

		public GlyphInfo2 GetItem()
		{
			return item;
		}

		public void SetItem(GlyphInfo2 value)
		{
			item = value;
		}

		public float GetScale()
		{
			return scale;
		}

		public void SetScale(float value)
		{
			scale = value;
		}

		public GlyphRun[] GetParts()
		{
			return parts;
		}

		public void SetParts(GlyphRun[] value)
		{
			parts = value;
		}
	}
}
