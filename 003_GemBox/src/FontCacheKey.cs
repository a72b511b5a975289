/*
 * Holds a font family name with italic and bold simulation flags, plus an optional explicit style,
 * weight and stretch, and serves as a case-insensitive lookup key. The static constructor reflects
 * the drawing library's style, weight and stretch members into name tables and builds one regex
 * that finds any of those names inside a font name. ResolveTypeface fills each of style, weight
 * and stretch from the explicit value, then the name, then a value shared by all of an element's
 * children, and finally Normal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Identifies a font by its name, its simulated italic and bold flags and optional style, weight and stretch.
/// </summary>
internal readonly struct FontCacheKey : IEquatable<FontCacheKey>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, FontStyle> fontStyles;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, FontStretches2> fontWeights;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<string, FontStretch> fontStretches;

	/// <summary>
	/// Alternation of every style, weight and stretch name; the parse methods read the same named
	/// group from each match to look that name up.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Regex styleWeightStretchRegex;

	/// <summary>
	/// Name of the font.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string name;

	/// <summary>
	/// Font simulation flags.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStyleSimulation fontSimulation;

	/// <summary>
	/// Custom <see cref="FontStyle"/> if set.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStyle? style;

	/// <summary>
	/// Custom font weight if set.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStretches2? weight;

	/// <summary>
	/// Custom <see cref="FontStretch"/> if set.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStretch? stretch;

	/// <summary>
	/// Static constructor for initializing style, weight and stretch dictionaries from their property fields.
	/// </summary>
	static FontCacheKey()
	{
		fontStyles = new Dictionary<string, FontStyle>(StringComparer.OrdinalIgnoreCase);
		fontWeights = new Dictionary<string, FontStretches2>(StringComparer.OrdinalIgnoreCase);
		fontStretches = new Dictionary<string, FontStretch>(StringComparer.OrdinalIgnoreCase);

		foreach (var pInfo in typeof(GemBox.Drawing.FontStyles).GetProperties(BindingFlags.Public | BindingFlags.Static))
		{
			// Only properties of the matching type are taken, minus one excluded name here and in
			// the stretch loop and two in the weight loop.
			if (pInfo.PropertyType == typeof(FontStyle) && pInfo.Name != StringTable.GetLabel(-535755756))
				fontStyles.Add(pInfo.Name, (FontStyle)pInfo.GetValue(null, null));
		}

		foreach (var pInfo in typeof(GemBox.Drawing.FontWeights).GetProperties(BindingFlags.Public | BindingFlags.Static))
		{
			if (pInfo.PropertyType == typeof(FontStretches2) && pInfo.Name != StringTable.GetLabel(-535755756) && pInfo.Name != StringTable.GetLabel(-535595509))
				fontWeights.Add(pInfo.Name, (FontStretches2)pInfo.GetValue(null, null));
		}

		foreach (var pInfo in typeof(GemBox.Drawing.FontStretches).GetProperties(BindingFlags.Public | BindingFlags.Static))
		{
			if (pInfo.PropertyType == typeof(FontStretch) && pInfo.Name != StringTable.GetLabel(-535755756))
				fontStretches.Add(pInfo.Name, (FontStretch)pInfo.GetValue(null, null));
		}

		// These aliases are added after reflection, so Add throws if reflection already supplied
		// the same name, compared case-insensitively.
		fontWeights.Add(StringTable.GetLabel(-535405536), GemBox.Drawing.FontWeights.DemiBold);
		fontStretches.Add(StringTable.GetLabel(-535405477), GemBox.Drawing.FontStretches.Condensed);

		var styleWeightStretchNames = new StringBuilder();

		foreach (var styleName in fontStyles.Keys)
			styleWeightStretchNames.Append(styleName).Append('|');

		foreach (var weightName in fontWeights.Keys)
			styleWeightStretchNames.Append(weightName).Append('|');

		foreach (var stretchName in fontStretches.Keys)
			styleWeightStretchNames.Append(stretchName).Append('|');

		// Drops the trailing '|'. The two aliases guarantee that the builder is never empty.
		int lastStringBuilderCharIndex = styleWeightStretchNames.Length - 1;
		styleWeightStretchNames.Length = lastStringBuilderCharIndex;

		// Case-insensitive matching agrees with the OrdinalIgnoreCase tables, so a keyword matched
		// in any case is found by the lookups.
		styleWeightStretchRegex = new Regex(StringTable.GetLabel(-535405496) + styleWeightStretchNames.ToString() + StringTable.GetLabel(-535405454),
			RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.Compiled);
	}

	/// <summary>
	/// Leaves style, weight and stretch null, so ResolveTypeface derives all three from the name or
	/// the children.
	/// </summary>
	private FontCacheKey(string name, FontStyleSimulation fontSimulation) : this(name, fontSimulation, default, default, default) { }

	private FontCacheKey(string name, FontStyleSimulation fontSimulation, FontStyle? style, FontStretches2? weight, FontStretch? stretch)
	{
		this.name = name;
		this.fontSimulation = fontSimulation;
		this.style = style;
		this.weight = weight;
		this.stretch = stretch;
	}

	public static FontCacheKey Create(string name, bool italic, bool bold)
		=> new(name, CreateFontSimulation(italic, bold));

	public static FontCacheKey Create(string name, FontStyle? style, FontStretches2? weight, FontStretch? stretch)
	{
		// Any positive slant counts as italic, and any OpenType weight above 500 counts as bold:
		// 600 sets the bold flag, 500 does not. The explicit values are still stored alongside the
		// flags.
		bool italic = style.HasValue ? style.Value.Slant > 0 : false;
		bool bold = weight.HasValue ? weight.Value.ToOpenTypeWeight() > 500 : false;

		return new(name, CreateFontSimulation(italic, bold), style, weight, stretch);
	}

	private static FontStyleSimulation CreateFontSimulation(bool italic, bool bold)
	{
		var fontSimulation = FontStyleSimulation.None;
		if (italic) fontSimulation |= FontStyleSimulation.ItalicSimulation;
		if (bold) fontSimulation |= FontStyleSimulation.BoldSimulation;

		return fontSimulation;
	}

	/// <summary>
	/// Only the new name and the simulation flags carry over; the explicit style, weight and
	/// stretch are dropped.
	/// </summary>
	public FontCacheKey WithFamilyName(string name)
		=> new(name, fontSimulation);

	public string GetFamilyName()
		=> name;

	public FontStyleSimulation GetSimulationFlags()
		=> fontSimulation;

	public bool IsItalicSimulated()
		=> (fontSimulation & FontStyleSimulation.ItalicSimulation) != 0;

	public bool IsBoldSimulated()
		=> (fontSimulation & FontStyleSimulation.BoldSimulation) != 0;

	/// <summary>
	/// Removes every matched style, weight or stretch keyword and trims the ends, leaving the bare
	/// family name.
	/// </summary>
	internal static string StripStyleKeywords(string name)
		=> styleWeightStretchRegex.Replace(name, string.Empty).Trim();

	/// <summary>
	/// Resolves style, weight and stretch from the assigned values, the font name or the values shared by the element's children.
	/// </summary>
	/// <param name="element">The element whose children are used when neither the assigned values nor the font name give a value.</param>
	/// <returns>Initialized instance of <see cref="FontDescriptor5"/>.</returns>
	public FontDescriptor5 ResolveTypeface(ElementBase2 element)
	{
		// Children are fetched only when a name parse returns null. The style step stores the
		// collection, the weight step reuses or stores it, and the stretch step reuses it or
		// fetches it without storing. For example, with an explicit style and no weight keyword in
		// the name, children are first read for weight and reused for stretch.
		OwnedList children = null;

		var fontStyle = style ?? ParseStyleFromFontName() ?? GetCommonStyle(children = element.GetChildCollection()) ?? GemBox.Drawing.FontStyles.Normal;
		var fontWeight = weight ?? ParseWeightFromFontName() ?? GetCommonWeight(children ??= element.GetChildCollection()) ?? GemBox.Drawing.FontWeights.Normal;
		var fontStretch = stretch ?? ParseStretchFromFontName() ?? GetCommonStretch(children ?? element.GetChildCollection()) ?? GemBox.Drawing.FontStretches.Normal;

		return new FontDescriptor5(fontStyle, fontWeight, fontStretch);
	}

	/// <summary>
	/// Parses font <see cref="FontStyle"/> from font name.
	/// </summary>
	/// <returns>The <see cref="FontStyle"/> parsed from font name, or null if not found.</returns>
	private FontStyle? ParseStyleFromFontName()
	{
		// Italic simulation wins over the name, so the result is Italic without scanning.
		if (IsItalicSimulated())
			return GemBox.Drawing.FontStyles.Italic;

		// Matches are scanned in order; matches naming a weight or stretch are skipped, and the
		// first style name found is returned.
		foreach (Match match in styleWeightStretchRegex.Matches(name))
		{
			string matchName = match.Groups[StringTable.GetLabel(-535405460)].Value;
			if (fontStyles.TryGetValue(matchName, out var fontStyle))
				return fontStyle;
		}

		return null;
	}

	/// <summary>
	/// Returns the first element's value only if every element has that same value. An empty
	/// collection or any disagreement gives null, so the caller falls back to Normal. The weight
	/// and stretch versions follow the same rule.
	/// </summary>
	private static FontStyle? GetCommonStyle(OwnedList elements)
	{
		FontStyle? commonStyle = null;

		foreach (StyledElementBase element in elements)
		{
			var elementStyle = element.GetFont().GetStyle();
			if (!commonStyle.HasValue)
				commonStyle = elementStyle;
			else if (elementStyle != commonStyle.Value)
				return null;
		}

		return commonStyle;
	}

	/// <summary>
	/// Parses font weight from font name.
	/// </summary>
	/// <returns>The font weight parsed from font name, or null if not found.</returns>
	private FontStretches2? ParseWeightFromFontName()
	{
		// With bold simulated, a name keyword is kept only when it is heavier than Bold; a lighter
		// or missing keyword gives Bold, so the result is never lighter than Bold.
		if (IsBoldSimulated())
		{
			foreach (Match match in styleWeightStretchRegex.Matches(name))
			{
				string matchName = match.Groups[StringTable.GetLabel(-535405460)].Value;
				if (fontWeights.TryGetValue(matchName, out var fontWeight) && fontWeight > GemBox.Drawing.FontWeights.Bold)
					return fontWeight;
			}

			return GemBox.Drawing.FontWeights.Bold;
		}

		// Without bold simulation, the first weight keyword in the name is returned, whatever its
		// value.
		foreach (Match match in styleWeightStretchRegex.Matches(name))
		{
			string matchName = match.Groups[StringTable.GetLabel(-535405460)].Value;
			if (fontWeights.TryGetValue(matchName, out var fontWeight))
				return fontWeight;
		}
		return null;
	}

	private static FontStretches2? GetCommonWeight(OwnedList elements)
	{
		FontStretches2? commonWeight = null;

		foreach (StyledElementBase element in elements)
		{
			var elementWeight = element.GetFont().GetWeight();
			if (!commonWeight.HasValue)
				commonWeight = elementWeight;
			else if (elementWeight != commonWeight.Value)
				return null;
		}

		return commonWeight;
	}

	/// <summary>
	/// Parses font <see cref="FontStretch"/> from font name.
	/// </summary>
	/// <returns>The <see cref="FontStretch"/> parsed from font name, or null if not found.</returns>
	private FontStretch? ParseStretchFromFontName()
	{
		foreach (Match match in styleWeightStretchRegex.Matches(name))
		{
			string matchName = match.Groups[StringTable.GetLabel(-535405460)].Value;
			if (fontStretches.TryGetValue(matchName, out var fontStretch))
				return fontStretch;
		}

		return null;
	}

	private static FontStretch? GetCommonStretch(OwnedList elements)
	{
		FontStretch? commonStretch = null;

		foreach (StyledElementBase element in elements)
		{
			var elementStretch = element.GetFont().GetStretch();
			if (!commonStretch.HasValue)
				commonStretch = elementStretch;
			else if (elementStretch != commonStretch.Value)
				return null;
		}

		return commonStretch;
	}

	public bool Equals(FontCacheKey other)
	{
		// The name compares case-insensitively, matching the hash. Style, weight and stretch take
		// part in equality but not in the hash, so keys differing only in those share a hash code
		// yet stay unequal.
		return fontSimulation == other.fontSimulation &&
				string.Equals(name, other.name, StringComparison.OrdinalIgnoreCase) &&
				style == other.style && weight == other.weight && stretch == other.stretch;
	}

	public override bool Equals(object? obj) => obj is FontCacheKey other ? Equals(other) : false;

	public override int GetHashCode()
		=> HashBuilder.Combine(StringComparer.OrdinalIgnoreCase.GetHashCode(name), (int)fontSimulation);

	/// <summary>
	/// Shows only the name and simulation flags, formatted with the invariant culture.
	/// </summary>
	public override string ToString()
		=> string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535404647), name, fontSimulation);
}
