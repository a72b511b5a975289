/*
 * Holds an editable font family definition (names per language tag, family maps, faces, tracking
 * and leading) and turns it into a WPF FontFamily or saves it through FontDocument. Tracking and
 * leading use zero to mean "not set": their getters then return the value of a fallback family,
 * taken from the first family map or, with no maps, from FontLoader's default family.
 * CreateFontFamily builds the WPF object only for a native cache key and otherwise defers to the
 * base class. Both Save overloads write the raw stored fields, so an unset tracking or leading is
 * saved as zero, not as the fallback value.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Markup;
using System.Windows.Media;

internal sealed class CustomFontFamily : FontSelectionBase
{
	/// <summary>
	/// Family names keyed by language tag; GetTypeface returns this wrapper itself and
	/// CreateFontFamily copies each entry into FontFamily.FamilyNames.
	/// </summary>
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ReadOnlyDictionaryWrapper familyNames = new ReadOnlyDictionaryWrapper(new Dictionary<LanguageTag, string>(), false);

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ChildObjectCollection familyMaps;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	internal readonly FontDocument fontWriter;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private double tracking;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private double leading;

	/// <summary>
	/// The base gets the default cache key, -1 and an empty face list; familyMaps is built here
	/// rather than in its declaration because it needs this instance as owner, which a field
	/// initializer cannot reference.
	/// </summary>
	internal CustomFontFamily()
		: base(CacheKey.Default, -1, new List<FaceSource>())
	{
		familyMaps = new ChildObjectCollection(this, new List<ChildObject>());
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override bool IsFallback()
	{
		return true;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override ReadOnlyDictionaryWrapper GetTypeface()
	{
		return familyNames;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override ChildObjectCollection GetFamilyMaps()
	{
		return familyMaps;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override double GetTracking()
	{
		// Zero means unset, so the fallback's tracking is returned; for example, with tracking 0
		// and no family maps, the default family's tracking is used.
		if (tracking == (double)0)
		{
			return ResolveFallback().GetTracking();
		}
		return tracking;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override void SetTracking(double a)
	{
		// Editability is checked before validation, and ValidateValue takes the value by ref, so
		// the stored value is whatever remains after validation.
		EnsureEditable();
		GlyphInfo3.ValidateValue(ref a, ResourceStrings.ResolveString(1898192494));
		tracking = a;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override double GetLeading()
	{
		// Same zero-means-unset rule as GetTracking, with the same fallback chain.
		if (leading == (double)0)
		{
			return ResolveFallback().GetLeading();
		}
		return leading;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override void SetLeading(double a)
	{
		EnsureEditable();
		CidFont.ValidateScale(ref a, ResourceStrings.ResolveString(1898424565));
		leading = a;
	}

	internal FontSelectionBase ResolveFallback()
	{
		// Only the first family map is consulted; any later maps never affect the fallback.
		if (familyMaps.Count <= 0)
		{
			return FontLoader.GetDefaultFamily();
		}
		return CacheHelper.GetFamily(familyMaps[0]);
	}

	internal void Save(Stream a)
	{
		// Passes the stored fields, not the getters, so zero tracking or leading is written as
		// zero instead of the fallback's value.
		new FontDocument(
			tracking,
			leading,
			familyNames,
			GetFaces(),
			familyMaps,
			null
		).Save(a);
	}

	internal void Save(string a)
	{
		new FontDocument(
			tracking,
			leading,
			familyNames,
			GetFaces(),
			familyMaps,
			null
		).Save(a);
	}

	protected override FontFamily CreateFontFamily(CacheKey a)
	{
		if (a.IsNative())
		{
			FontFamily result = new FontFamily();
			// Zero values are skipped so the WPF object keeps its own default; tracking is copied
			// into Baseline and leading into LineSpacing.
			if (tracking != 0)
			{
				result.Baseline = tracking;
			}
			if (leading != 0)
			{
				result.LineSpacing = leading;
			}
			foreach (var item in familyNames)
			{
				result.FamilyNames.Add(XmlLanguage.GetLanguage(item.Key.GetTag()), item.Value);
			}
			foreach (ChildObject item2 in familyMaps)
			{
				// A map with no family gets a null Language rather than a language built from a
				// tag.
				result.FamilyMaps.Add(new FontFamilyMap
				{
					Unicode = item2.GetUnicodeRange(),
					Target = item2.GetSource(),
					Scale = item2.GetSizeAdjust(),
					Language = ((item2.GetFamily() != null) ? XmlLanguage.GetLanguage(item2.GetFamily().GetTag()) : null)
				});
			}
			foreach (CidFont item3 in GetFaces())
			{
				FontKey2 unicode = item3.GetBrush();
				FamilyTypeface familyTypeface = new FamilyTypeface
				{
					Style = unicode.GetStyle(),
					Weight = unicode.GetWeight(),
					Stretch = unicode.GetStretch(),
					DeviceFontName = item3.GetLabel()
				};
				// Each face metric is copied only when nonzero, so an unset metric leaves the
				// FamilyTypeface default in place.
				if (item3.GetWidth() != (double)0)
				{
					familyTypeface.CapsHeight = item3.GetWidth();
				}
				if (item3.GetHeight() != (double)0)
				{
					familyTypeface.XHeight = item3.GetHeight();
				}
				if (item3.GetUnderlinePosition() != (double)0)
				{
					familyTypeface.UnderlinePosition = item3.GetUnderlinePosition();
				}
				if (item3.GetScaleFactor() != (double)0)
				{
					familyTypeface.UnderlineThickness = item3.GetScaleFactor();
				}
				if (item3.GetStrikethroughPosition() != (double)0)
				{
					familyTypeface.StrikethroughPosition = item3.GetStrikethroughPosition();
				}
				if (item3.GetAngle() != (double)0)
				{
					familyTypeface.StrikethroughThickness = item3.GetAngle();
				}
				// Per-character device metrics are copied one entry at a time, keyed as in the
				// face's value map.
				foreach (var item4 in item3.GetValueMap())
				{
					familyTypeface.DeviceFontCharacterMetrics.Add(item4.Key, new CharacterMetrics(item4.Value.GetMetrics()));
				}
				result.FamilyTypefaces.Add(familyTypeface);
			}
			return result;
		}
		return base.CreateFontFamily(a);
	}
}
