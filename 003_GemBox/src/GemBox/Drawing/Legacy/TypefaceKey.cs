/*
 * A hashable key made of a font name and italic/bold flags, stored as StyleSimulations bits, with
 * case-insensitive name equality. The static constructor uses reflection over FontStyles,
 * FontWeights and FontStretches to build case-insensitive tables of named values. It leaves out
 * the Normal and Regular defaults and adds the aliases Demi and Narrow. It then builds one regex
 * that matches any of those names as a whole word. GetFontFamilyName uses the regex to strip such
 * words from a name. CreateTypefaceAxes uses it to read style, weight and stretch words from the
 * full name, with the italic and bold flags taking precedence. When neither source gives an axis,
 * it uses the family's value if all its typefaces agree, otherwise Normal.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using GemBox.Drawing.Text;

namespace GemBox.Drawing.Legacy;

/// <summary>
/// Identifies a single glyph typeface, based on its family name and style.
/// </summary>
internal readonly struct TypefaceKey : IEquatable<TypefaceKey>
{
	/// <summary>
	/// Maps a style word found in a font name to its value; the weight and stretch tables below
	/// work the same way.
	/// </summary>
	private static readonly IDictionary<string, FontStyle> fontStyles;

	private static readonly IDictionary<string, FontWeight> fontWeights;

	private static readonly IDictionary<string, FontStretch> fontStretches;

	/// <summary>
	/// Matches an optional run of whitespace or a hyphen followed by any table name as a whole
	/// word, capturing the name as Option.
	/// </summary>
	private static readonly Regex typefaceRegex;

	private readonly string fontName;

	private readonly StyleSimulations style;

	/// <summary>
	/// Gets the family name of the glyph typeface.
	/// </summary>
	public string FontName => fontName;

	/// <summary>
	/// Gets a value indicating whether an italic style is specified.
	/// </summary>
	public bool IsItalic => (style & StyleSimulations.ItalicSimulation) != 0;

	/// <summary>
	/// Gets a value indicating whether a bold style is specified.
	/// </summary>
	public bool IsBold => (style & StyleSimulations.BoldSimulation) != 0;

	static TypefaceKey()
	{
		fontStyles = new Dictionary<string, FontStyle>(StringComparer.OrdinalIgnoreCase);
		fontWeights = new Dictionary<string, FontWeight>(StringComparer.OrdinalIgnoreCase);
		fontStretches = new Dictionary<string, FontStretch>(StringComparer.OrdinalIgnoreCase);
		PropertyInfo[] properties = typeof(FontStyles).GetProperties(BindingFlags.Static | BindingFlags.Public);
		foreach (PropertyInfo propertyInfo in properties)
		{
			// Names left out of the tables are not treated as style words, so they are never
			// stripped from a family name and never override the family-derived value.
			if (propertyInfo.PropertyType == typeof(FontStyle) && propertyInfo.Name != "Normal")
			{
				fontStyles.Add(propertyInfo.Name, (FontStyle)propertyInfo.GetValue(null, null));
			}
		}
		properties = typeof(FontWeights).GetProperties(BindingFlags.Static | BindingFlags.Public);
		foreach (PropertyInfo propertyInfo2 in properties)
		{
			if (propertyInfo2.PropertyType == typeof(FontWeight) && propertyInfo2.Name != "Normal" && propertyInfo2.Name != "Regular")
			{
				fontWeights.Add(propertyInfo2.Name, (FontWeight)propertyInfo2.GetValue(null, null));
			}
		}
		properties = typeof(FontStretches).GetProperties(BindingFlags.Static | BindingFlags.Public);
		foreach (PropertyInfo propertyInfo3 in properties)
		{
			if (propertyInfo3.PropertyType == typeof(FontStretch) && propertyInfo3.Name != "Normal")
			{
				fontStretches.Add(propertyInfo3.Name, (FontStretch)propertyInfo3.GetValue(null, null));
			}
		}
		// Aliases that the reflected names lack. Add throws if either name were already present.
		fontWeights.Add("Demi", FontWeights.DemiBold);
		fontStretches.Add("Narrow", FontStretches.Condensed);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		foreach (string key in fontStyles.Keys)
		{
			stringBuilder.Append(key).Append('|');
		}
		foreach (string key2 in fontWeights.Keys)
		{
			stringBuilder.Append(key2).Append('|');
		}
		foreach (string key3 in fontStretches.Keys)
		{
			stringBuilder.Append(key3).Append('|');
		}
		// This removes the trailing '|' of the alternation.
		--stringBuilder.Length;
		// Word boundaries stop partial hits: "DemiBold" does not match Demi, because no boundary
		// falls between "Demi" and "Bold".
		typefaceRegex = new Regex("(\\s*|-)\\b(?<Option>" + stringBuilder.ToString() + ")\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
	}

	public static TypefaceKey Create(string fontName, bool italic, bool bold)
	{
		return new TypefaceKey(fontName, CreateStyle(italic, bold));
	}

	private static StyleSimulations CreateStyle(bool italic, bool bold)
	{
		StyleSimulations styleSimulations = StyleSimulations.None;
		if (italic)
		{
			styleSimulations |= StyleSimulations.ItalicSimulation;
		}
		if (bold)
		{
			styleSimulations |= StyleSimulations.BoldSimulation;
		}
		return styleSimulations;
	}

	private TypefaceKey(string fontName, StyleSimulations style)
	{
		this.fontName = fontName;
		this.style = style;
	}

	internal static string GetFontFamilyName(string fontName)
	{
		// For example, "Arial Narrow Bold" loses " Narrow" and " Bold" and becomes "Arial", and
		// "Segoe UI-Bold" becomes "Segoe UI".
		return typefaceRegex.Replace(fontName, string.Empty).Trim();
	}

	/// <summary>
	/// Creates typeface axes based on the specified family and style.
	/// </summary>
	/// <returns>The typeface axes.</returns>
	public TypefaceAxes CreateTypefaceAxes(CanonicalFontFamily fontFamily)
	{
		// The family's typefaces are fetched lazily, at most once, and only when the name and
		// flags do not decide an axis. The ??= keeps the collection for the next axis.
		CanonicalTypefaceCollection canonicalTypefaceCollection = null;
		// The italic flag wins, then a style word in the name, then a style shared by every
		// typeface in the family, then Normal.
		FontStyle fontStyle = GetFontStyle() ?? (GetSingleFontStyle(canonicalTypefaceCollection ??= fontFamily.Typefaces) ?? FontStyles.Normal);
		FontWeight fontWeight = GetFontWeight() ?? (GetSingleFontWeight(canonicalTypefaceCollection ??= fontFamily.Typefaces) ?? FontWeights.Normal);
		FontStretch fontStretch = GetFontStretch() ?? (GetSingleFontStretch(canonicalTypefaceCollection ?? fontFamily.Typefaces) ?? FontStretches.Normal);
		return new TypefaceAxes(fontStyle, fontWeight, fontStretch);
	}

	private FontStyle? GetFontStyle()
	{
		if (IsItalic)
		{
			return FontStyles.Italic;
		}
		// The first word that is a style name wins; weight and stretch words are skipped.
		MatchCollection matchCollection = typefaceRegex.Matches(fontName);
		foreach (Match item in matchCollection)
		{
			if (fontStyles.TryGetValue(item.Groups["Option"].Value, out var value))
			{
				return value;
			}
		}

		return default(FontStyle?);
	}

	private static FontStyle? GetSingleFontStyle(CanonicalTypefaceCollection typefaces)
	{
		// A value is returned only when every typeface agrees on it. A mixed family or an empty
		// collection gives null.
		FontStyle? result = default(FontStyle?);
		foreach (CanonicalTypeface typeface in typefaces)
		{
			if (!result.HasValue)
			{
				result = typeface.Axes.Style;
			}
			else if (typeface.Axes.Style != result)
			{
				return null;
			}
		}
		return result;
	}

	private FontWeight? GetFontWeight()
	{
		// The bold flag keeps only a heavier weight word from the name, so "Arial Black" with bold
		// gives Black, while "Arial Light" with bold gives Bold.
		if (IsBold)
		{
			MatchCollection matchCollection = typefaceRegex.Matches(fontName);
			foreach (Match item in matchCollection)
			{
				if (fontWeights.TryGetValue(item.Groups["Option"].Value, out var value) && value > FontWeights.Bold)
				{
					return value;
				}
			}
			return FontWeights.Bold;
		}
		// Without the bold flag, the first weight word in the name decides, for example Light.
		MatchCollection matchCollection2 = typefaceRegex.Matches(fontName);
		foreach (Match item2 in matchCollection2)
		{
			if (fontWeights.TryGetValue(item2.Groups["Option"].Value, out var value2))
			{
				return value2;
			}
		}

		return default(FontWeight?);
	}

	private static FontWeight? GetSingleFontWeight(CanonicalTypefaceCollection typefaces)
	{
		FontWeight? result = default(FontWeight?);
		foreach (CanonicalTypeface typeface in typefaces)
		{
			if (!result.HasValue)
			{
				result = typeface.Axes.Weight;
			}
			else if (typeface.Axes.Weight != result)
			{
				return null;
			}
		}
		return result;
	}

	private FontStretch? GetFontStretch()
	{
		// Stretch comes only from the name, because no flag sets it.
		MatchCollection matchCollection = typefaceRegex.Matches(fontName);
		foreach (Match item in matchCollection)
		{
			if (fontStretches.TryGetValue(item.Groups["Option"].Value, out var value))
			{
				return value;
			}
		}

		return default(FontStretch?);
	}

	private static FontStretch? GetSingleFontStretch(CanonicalTypefaceCollection typefaces)
	{
		FontStretch? result = default(FontStretch?);
		foreach (CanonicalTypeface typeface in typefaces)
		{
			if (!result.HasValue)
			{
				result = typeface.Axes.Stretch;
			}
			else if (typeface.Axes.Stretch != result)
			{
				return null;
			}
		}
		return result;
	}

	public bool Equals(TypefaceKey other)
	{
		// The style bits must match exactly, and the name comparison ignores case, consistent with
		// GetHashCode.
		if (style == other.style)
		{
			return string.Equals(fontName, other.fontName, StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is TypefaceKey other)
		{
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Hashing uses the same case-insensitive comparer, so "arial" and "Arial" with the same
		// style land in the same bucket.
		return StringComparer.OrdinalIgnoreCase.GetHashCode(fontName) ^ style.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}", fontName, style);
	}
}
