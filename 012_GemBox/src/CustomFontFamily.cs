/*
 * An in-memory font family whose family names, font maps and optional baseline and line-spacing
 * overrides are all held in this object. A zero metric means unset, so the getters fall back to a
 * default family: the first map's resolved face, or the global fallback set when there are no
 * maps. Each setter calls CheckNotFrozen and a value check before storing. The same data either
 * goes to a FontFamilyWriter to save to a stream or path, or is turned into a WPF FontFamily when
 * a composite key is requested.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

internal sealed class CustomFontFamily : FontFace
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ReadOnlyDictionaryWrapper names;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ItemCollection maps;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly FontFamilyWriter writer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private double baseline;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private double lineSpacing;

	internal CustomFontFamily()
		: base(FontKey.Custom, -1, new List<FontSource>())
	{
		names = new ReadOnlyDictionaryWrapper(new Dictionary<ColorSpec, string>(), false);
		// The map collection starts empty, so GetDefaultFamily returns the fallback set until a
		// map is added.
		maps = new ItemCollection(this, new List<FontMap>());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsPlaceholder()
	{
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ReadOnlyDictionaryWrapper GetFamilyNames()
	{
		return names;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ItemCollection GetFamilyMaps()
	{
		return maps;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override double Baseline()
	{
		// Zero marks an unset baseline: with no override and a first map whose family has baseline
		// 0.9, this returns 0.9.
		if (baseline == 0.0)
		{
			return GetDefaultFamily().Baseline();
		}
		return baseline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetBaseline(double value)
	{
		CheckNotFrozen();
		// The value is passed by ref, so the check can adjust it before it is stored.
		CharacterMetricsData.CheckValue(ref value, StringResources.GetString(1104275484));
		baseline = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override double LineSpacing()
	{
		if (lineSpacing == 0.0)
		{
			return GetDefaultFamily().LineSpacing();
		}
		return lineSpacing;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void SetLineSpacing(double value)
	{
		CheckNotFrozen();
		DefaultItem.CheckValue(ref value, StringResources.GetString(1104321409));
		lineSpacing = value;
	}

	/// <summary>
	/// Supplies the metrics used when an override is zero; only the first map counts here, and
	/// later maps are ignored.
	/// </summary>
	internal FontFace GetDefaultFamily()
	{
		if (maps.Count <= 0)
		{
			return FontManager.GetFallbackFontSetStatic();
		}
		return FontCatalog.Resolve(maps[0]);
	}

	internal void Save(System.IO.Stream stream)
	{
		// Passes the raw fields rather than the getters, so unset metrics are written as zero and
		// not as the fallback values.
		new FontFamilyWriter(baseline, lineSpacing, names, GetTypefaces(), maps, null).Write(stream);
	}

	internal void Save(string path)
	{
		new FontFamilyWriter(baseline, lineSpacing, names, GetTypefaces(), maps, null).Write(path);
	}

	protected override System.Windows.Media.FontFamily CreateWpfFamily(FontKey key)
	{
		// Only composite keys are built here; any other key goes to the base implementation.
		if (key.IsComposite())
		{
			System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily();
			// Zero overrides are skipped so the WPF family keeps its own defaults for those
			// properties.
			if (baseline != 0.0)
			{
				fontFamily.Baseline = baseline;
			}
			if (lineSpacing != 0.0)
			{
				fontFamily.LineSpacing = lineSpacing;
			}
			foreach (KeyValuePair<ColorSpec, string> item in names)
			{
				// Each language spec becomes an XmlLanguage through its language tag.
				fontFamily.FamilyNames.Add(System.Windows.Markup.XmlLanguage.GetLanguage(item.Key.GetLanguageTag()), item.Value);
			}
			foreach (FontMap item2 in maps)
			{
				// A map with no language gets a null Language.
				fontFamily.FamilyMaps.Add(new FontFamilyMap
				{
					Unicode = item2.GetUnicodeRange(),
					Target = item2.GetTarget(),
					Scale = item2.GetScale(),
					Language = ((item2.GetLanguage() != null) ? System.Windows.Markup.XmlLanguage.GetLanguage(item2.GetLanguage().GetLanguageTag()) : null)
				});
			}
			foreach (DefaultItem item3 in GetTypefaces())
			{
				FaceProperties face = item3.GetFace();
				System.Windows.Media.FamilyTypeface familyTypeface = new System.Windows.Media.FamilyTypeface
				{
					Style = (FontStyle)face.GetStyle(),
					Weight = (FontWeight)face.GetWeight(),
					Stretch = (FontStretch)face.GetStretch(),
					DeviceFontName = item3.DeviceFontName()
				};
				// As with the family metrics, zero means unset, so each of these six typeface
				// metrics is copied only when it is non-zero.
				if (item3.CapsHeight() != 0.0)
				{
					familyTypeface.CapsHeight = item3.CapsHeight();
				}
				if (item3.XHeight() != 0.0)
				{
					familyTypeface.XHeight = item3.XHeight();
				}
				if (item3.UnderlinePosition() != 0.0)
				{
					familyTypeface.UnderlinePosition = item3.UnderlinePosition();
				}
				if (item3.UnderlineThickness() != 0.0)
				{
					familyTypeface.UnderlineThickness = item3.UnderlineThickness();
				}
				if (item3.StrikethroughPosition() != 0.0)
				{
					familyTypeface.StrikethroughPosition = item3.StrikethroughPosition();
				}
				if (item3.StrikethroughThickness() != 0.0)
				{
					familyTypeface.StrikethroughThickness = item3.StrikethroughThickness();
				}
				// Per-character metrics keep their integer key and are rebuilt from their string
				// form.
				foreach (KeyValuePair<int, CharacterMetricsData> item4 in item3.Classification())
				{
					familyTypeface.DeviceFontCharacterMetrics.Add(item4.Key, new System.Windows.Media.CharacterMetrics(item4.Value.ToMetricsString()));
				}
				fontFamily.FamilyTypefaces.Add(familyTypeface);
			}
			return fontFamily;
		}
		return base.CreateWpfFamily(key);
	}
}
