/*
 * Identifies a loaded font for cache lookups and lazily derives facts about it from its CmapTable
 * source. A key's identity is the source's font id plus the requested family name. The custom font
 * is used only when naming and when choosing the effective font. Each lazy value pairs a field
 * with a Loaded or Checked flag: the first getter call computes the value from the source and sets
 * the flag, and later calls return the cached field. The parameterless constructor sets every
 * flag, so that key's lazy getters return null or false without touching any source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

internal sealed partial class FontCacheKey : IEquatable<FontCacheKey>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool fontFaceLoaded;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool glyphMetricsLoaded;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool simulatedMetricsLoaded;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CodeMap fontFace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ByteTable glyphMetrics;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ByteTable simulatedMetrics;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string requestedFamily;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int unitsPerEm;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool spaceGlyphChecked;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasSpaceGlyph;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool familyInfoLoaded;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool italicSimulated;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool boldSimulated;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string resolvedFamily;

	internal FontCacheKey()
	{
		fontFaceLoaded = glyphMetricsLoaded = simulatedMetricsLoaded = true;
		spaceGlyphChecked = true;
		familyInfoLoaded = true;
	}

	internal FontCacheKey(CmapTable source, TextRun3 customFont, string requestedFamily)
	{
		SetFontSource(source);
		SetCustomFont(customFont);
		SetRequestedFamily(requestedFamily);
		// A requested family fixes the units value at 1000. Only without one is the source's
		// units-per-em read, so source must not be null in that case.
		unitsPerEm = ((!(requestedFamily == null)) ? 1000 : source.GetUnitsPerEm());
	}

	public CmapTable GetFontSource()
	{
		return fontSource;
	}

	private void SetFontSource(CmapTable source)
	{
		fontSource = source;
	}

	public TextRun3 GetCustomFont()
	{
		return customFont;
	}

	private void SetCustomFont(TextRun3 font)
	{
		customFont = font;
	}

	public string GetRequestedFamily()
	{
		return requestedFamily;
	}

	private void SetRequestedFamily(string family)
	{
		requestedFamily = family;
	}

	public int GetMaxLength()
	{
		return unitsPerEm;
	}

	internal LocalizedNamedItem GetEffectiveFont()
	{
		// Prefers the custom font; the source is used only when no custom font was given.
		return GetCustomFont() ?? ((LocalizedNamedItem)GetFontSource());
	}

	/// <summary>
	/// Checks code point 32 once and caches the answer. A mapped glyph counts only when the
	/// advance-width table exists and holds a nonzero width for it; an unmapped code point yields
	/// true.
	/// </summary>
	internal bool HasSpaceGlyph()
	{
		if (!spaceGlyphChecked)
		{
			if (GetFontFace().TryGetGlyph(32, out var glyph))
			{
				ByteTable widths = GetFontSource().GetAdvanceWidths();
				hasSpaceGlyph = widths != null && widths[glyph] != 0;
			}
			else
			{
				hasSpaceGlyph = true;
			}
			spaceGlyphChecked = true;
		}
		return hasSpaceGlyph;
	}

	/// <summary>
	/// Resolves the family in three tiers: the family override's name, then the preferred Win32
	/// family-name entry, then the preferred plain family-name entry. The first two tiers take
	/// italic and bold from the source's simulation bits. The last tier infers them from the face
	/// itself, so any non-Normal style counts as italic and any weight above Normal as bold.
	/// </summary>
	private void LoadFamilyInfo()
	{
		resolvedFamily = GetFontSource().GetFamilyOverride()?.GetName();
		if (resolvedFamily == null)
		{
			IEnumerable<KeyValuePair<CultureInfo, string>> names = GetFontSource().GetNames(FontNameId.Win32FamilyName);
			resolvedFamily = ((names == null) ? null : LocalizationExtensions.FindPreferredEntry(names, false, true).Value);
		}
		if (resolvedFamily != null)
		{
			italicSimulated = (GetFontSource().GetSimulation() & FontSimulation.ItalicSimulation) != 0;
			boldSimulated = (GetFontSource().GetSimulation() & FontSimulation.BoldSimulation) != 0;
		}
		else
		{
			IEnumerable<KeyValuePair<CultureInfo, string>> names = GetFontSource().GetNames(FontNameId.FamilyName);
			resolvedFamily = ((names == null) ? null : LocalizationExtensions.FindPreferredEntry(names, false, true).Value);
			italicSimulated = GetFontSource().Identifier().GetStyle() != GemBox.Drawing.FontStyles.Normal;
			boldSimulated = GetFontSource().Identifier().GetWeight() > GemBox.Drawing.FontWeights.Normal;
		}
		familyInfoLoaded = true;
	}

	internal string GetResolvedFamily()
	{
		if (!familyInfoLoaded)
		{
			LoadFamilyInfo();
		}
		return resolvedFamily;
	}

	internal bool IsItalicSimulated()
	{
		if (!familyInfoLoaded)
		{
			LoadFamilyInfo();
		}
		return italicSimulated;
	}

	internal bool IsBoldSimulated()
	{
		if (!familyInfoLoaded)
		{
			LoadFamilyInfo();
		}
		return boldSimulated;
	}

	internal bool HasCharacter(int codePoint)
	{
		return GetFontFace().TryGetGlyph(codePoint, out var _);
	}

	/// <summary>
	/// A nonzero selector is tried first as a code point plus variation selector pair. If that has
	/// no glyph, or the selector is 0, the plain code point decides.
	/// </summary>
	internal bool HasCharacter(int codePoint, int variationSelector)
	{
		if (variationSelector != 0 && GetFontFace().TryGetGlyph(codePoint, variationSelector, out var _))
		{
			return true;
		}
		return GetFontFace().TryGetGlyph(codePoint, out var _);
	}

	/// <summary>
	/// Requires exact matches: italic pairs only with style Italic and bold only with weight Bold,
	/// so any other weight counts as not bold here.
	/// </summary>
	internal bool MatchesStyle(bool italic, bool bold)
	{
		if (italic == (GetFontSource().Identifier().GetStyle() == GemBox.Drawing.FontStyles.Italic))
		{
			return bold == (GetFontSource().Identifier().GetWeight() == GemBox.Drawing.FontWeights.Bold);
		}
		return false;
	}

	public CodeMap GetFontFace()
	{
		if (!fontFaceLoaded)
		{
			fontFace = GetFontSource()?.GetCodeMap();
			fontFaceLoaded = true;
		}
		return fontFace;
	}

	public ByteTable GetGlyphMetrics()
	{
		if (!glyphMetricsLoaded)
		{
			glyphMetrics = GetFontSource()?.GetGlyphMetrics();
			glyphMetricsLoaded = true;
		}
		return glyphMetrics;
	}

	/// <summary>
	/// Only sources that ask for width scaling get a table; otherwise the cached value stays null.
	/// </summary>
	public ByteTable GetSimulatedMetrics()
	{
		if (!simulatedMetricsLoaded)
		{
			if (GetFontSource().ShouldScaleWidth())
			{
				simulatedMetrics = new ScaledAdvanceTable(GetMaxLength(), GetFontSource().GetAdvanceWidths());
			}
			simulatedMetricsLoaded = true;
		}
		return simulatedMetrics;
	}

	/// <summary>
	/// Replaces the three inputs only; the flags, the cached lazy values and the units value
	/// computed in the constructor stay as they were.
	/// </summary>
	internal void Reset(CmapTable source, TextRun3 font, string family)
	{
		SetFontSource(source);
		SetCustomFont(font);
		SetRequestedFamily(family);
	}

	/// <summary>
	/// Returns true only for face 0 of a collection whose header lists more than one face offset,
	/// taking the family from the collection's name table. Otherwise it returns false after picking
	/// the first non-empty localized, typographic or legacy family name, and then the fallback
	/// name. Without a source it uses the requested family or the custom font's label, and a
	/// default key if there is no custom font.
	/// </summary>
	internal bool TryGetFamilyName(out string name, out FontKey2 key)
	{
		if (GetFontSource() != null)
		{
			if (GetFontSource().GetFaceIndex() == 0 && GetFontSource().GetCollection()?.GetHeader().FaceOffsets.Length > 1)
			{
				name = GetFontSource().GetCollection().GetNameTable().GetFamilyName();
				key = GetFontSource().Identifier();
				return true;
			}
			name = FirstNonEmpty(GetFontSource().LocalizedFamilyNames) ?? FirstNonEmpty(GetFontSource().GetTypographicFamilyNames()) ?? FirstNonEmpty(GetFontSource().GetLegacyFamilyNames()) ?? GetFontSource().GetFallbackFamilyName();
			key = GetFontSource().Identifier();
		}
		else
		{
			name = GetRequestedFamily() ?? GetCustomFont().GetLabel();
			key = GetCustomFont()?.Identifier() ?? default(FontKey2);
		}
		return false;
	}

	/// <summary>
	/// Returns the first value that is neither null nor empty, in enumeration order, or null for a
	/// null or all-empty list.
	/// </summary>
	private static string FirstNonEmpty(IEnumerable<KeyValuePair<CultureInfo, string>> names)
	{
		if (names != null)
		{
			foreach (KeyValuePair<CultureInfo, string> item in names)
			{
				if (!string.IsNullOrEmpty(item.Value))
				{
					return item.Value;
				}
			}
		}
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj is FontCacheKey other && Equals(other))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keys match when both lack a source, or both have sources with equal font ids, and their
	/// requested families compare equal as strings; the custom font is not compared.
	/// </summary>
	public bool Equals(FontCacheKey other)
	{
		if (other == null)
		{
			return false;
		}
		if ((GetFontSource() != null) ? (other.GetFontSource() != null && GetFontSource().GetFontId().Equals(other.GetFontSource().GetFontId())) : (other.GetFontSource() == null))
		{
			return GetRequestedFamily() == other.GetRequestedFamily();
		}
		return false;
	}

	/// <summary>
	/// Mirrors Equals: the font-id hash is combined with the family hash only when a family is set.
	/// Without a source the family alone is hashed, so such a key needs a non-null requested
	/// family.
	/// </summary>
	public override int GetHashCode()
	{
		int hash;
		if (GetFontSource() != null)
		{
			hash = GetFontSource().GetFontId().GetHashCode();
			if (GetRequestedFamily() != null)
			{
				hash = HashMath.MultiplyBy101(hash) + GetRequestedFamily().GetHashCode();
			}
		}
		else
		{
			hash = GetRequestedFamily().GetHashCode();
		}
		return HashMath.HashMod(hash);
	}

	/// <summary>
	/// Replaces advance widths under scaling: every glyph gets a fixed advance of 2% of the units
	/// value, rounded, except glyphs whose original width is 0, which stay 0.
	/// </summary>
	private sealed class ScaledAdvanceTable : ByteTable
	{
		private readonly int defaultAdvance;

		private readonly ByteTable widths;

		public ScaledAdvanceTable(int unitsPerEm, ByteTable widths)
		{
			// Adding 0.5 before truncating rounds half up: 1000 units gives 20.5, truncated to 20;
			// 2048 gives 41.46, truncated to 41.
			defaultAdvance = (int)(unitsPerEm * 0.02 + 0.5);
			this.widths = widths;
		}

		public int this[int index]
		{
			get
			{
				// Without a widths table no zero check is possible, so every index gets the
				// default advance.
				if (widths != null && widths[index] == 0)
				{
					return 0;
				}
				return defaultAdvance;
			}
		}
	}
}
