/*
 * Extension methods on FontFamily2. ResolveFont finds a FontSource once and caches it on the
 * family, together with whether a fallback was used. SameFontKey, FontKeyHashCode and
 * FontKeyToString all work from the family name, the optional second name and the
 * __n0618377ecea7c97cc278e372 value. CreateTypeface builds a WPF Typeface, and it goes through
 * ResolveFont only when the catalog holds a custom typeface for the name.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

internal static class TypefaceExtensions
{
	/// <summary>
	/// Resolves the font source of the font family, falling back to the fallback family and then to the fallback font set.
	/// </summary>
	public static FontSource ResolveFont(this FontFamily2 a)
	{
		// A non-null stored value returns at once, so the lookup below runs only until a result
		// has been stored.
		var f = a.__n4c286b607db06100e92b5552();
		
		if (f is null)
		{
			var isFontFamilyDefault = false;

			var fontFamilyName = a.__n39d7934fcbee3220639495b6();
			var fontFamilyNameAsset = FontCatalog.kep(fontFamilyName);

			// Lookup order: catalog entries flagged by acgh() go through FontCatalog.keq; other
			// names go to FontManager.ResolveTypeface; a null there retries the same way with the
			// second name; a null after that uses the fallback font set. A null from the catalog
			// path is not retried.
			if (fontFamilyNameAsset.acgh())
			{
				f = FontCatalog.keq(fontFamilyName).pcl().fjj(a.__n0618377ecea7c97cc278e372());
			}
			else
			{
				f = FontManager.ResolveTypeface(new FontCandidate(fontFamilyNameAsset, a.__n0618377ecea7c97cc278e372()));
				isFontFamilyDefault = f is null;

				if (isFontFamilyDefault)
				{
					fontFamilyName = a.__nb52430c9fb7d3b7bab944fd8();
					
					if (fontFamilyName is not null)
					{
						fontFamilyNameAsset = FontCatalog.kep(fontFamilyName);
					
						if (fontFamilyNameAsset.acgh())
						{
							f = FontCatalog.keq(fontFamilyName).pcl().fjj(a.__n0618377ecea7c97cc278e372());
							isFontFamilyDefault = false;
						}
						else
						{
							f = FontManager.ResolveTypeface(new FontCandidate(fontFamilyNameAsset, a.__n0618377ecea7c97cc278e372()));
							isFontFamilyDefault = f is null;
						}
					}
				}

				if (isFontFamilyDefault)
				{
					f = FontManager.GetFallbackFontSetStatic().pcl().fjj(a.__n0618377ecea7c97cc278e372());
				}
			}

			// Storing both values lets later calls return early and records whether the default
			// fallback was taken.
			a.__n3589a6930adc216736e47bd9(f);
			a.__n203cc88022f8784a9a367b97(isFontFamilyDefault);

			// Checks the stored value rather than f, so the error reports the family name whenever
			// nothing was stored.
			if (a.__n4c286b607db06100e92b5552() is null)
			{
				throw new InvalidOperationException("Cannot find font '" + a.__n39d7934fcbee3220639495b6().__ncc5a3537282d38e3f0c8cf8f().acgc() + "'. This font probably isn't available on this machine or network.");
			}
		}

		return f;
	}

	public static bool SameFontKey(this FontFamily2 a, FontFamily2 b)
	{
		// Same reference means equal. Otherwise all three parts must match, and the second name
		// counts as equal when both are null.
		if (b is null)
			return false;
		
		if (ReferenceEquals(a, b))
			return true;

		return a.__n0618377ecea7c97cc278e372().Equals(b.__n0618377ecea7c97cc278e372()) &&
			a.__n39d7934fcbee3220639495b6().Equals(b.__n39d7934fcbee3220639495b6()) &&
			(a.__nb52430c9fb7d3b7bab944fd8()?.Equals(b.__nb52430c9fb7d3b7bab944fd8()) ?? b.__nb52430c9fb7d3b7bab944fd8() is null);
	}

	public static int FontKeyHashCode(this FontFamily2 a)
	{
		// Hashes the same three parts that SameFontKey compares; the second name contributes only
		// when it is present.
		var hash = a.__n39d7934fcbee3220639495b6().GetHashCode();

		if (a.__nb52430c9fb7d3b7bab944fd8() is not null)
			hash = HashCombiner.acww(hash) + a.__nb52430c9fb7d3b7bab944fd8().GetHashCode();

		hash = a.__n0618377ecea7c97cc278e372().abqo(hash);

		return HashCombiner.acwx(hash);
	}

	public static string FontKeyToString(this FontFamily2 a) =>
		string.Format(CultureInfo.InvariantCulture, "{0}#{1}", a.__n39d7934fcbee3220639495b6(), a.__n0618377ecea7c97cc278e372());

	/// <summary>
	/// Creates typeface from font family with font properties.
	/// </summary>
	public static Typeface CreateTypeface(this FontFamily2 a, FormatContext b)
	{
		// Use custom typeface instance.
		if (a.__n43f117c696a9e6aab9b6e4cf())
			return ((FontSource)(object)a).aaxh(b);

		// The custom typeface path applies only when there is no second name, or when the second
		// name maps to the same object as the default font set.
		var customTypeface = FontCatalog.ker(a.__n39d7934fcbee3220639495b6());

		if (customTypeface != null && (a.__nb52430c9fb7d3b7bab944fd8() == null || ReferenceEquals(FontCatalog.ker(a.__nb52430c9fb7d3b7bab944fd8()), FontManager.GetDefaultFontSetStatic())))
			return a.ResolveFont().aaxh(b);

		var fontFamilyName = a.__n0618377ecea7c97cc278e372();
		var fontFamilyNameAsset = FontCatalog.kew(a.__n39d7934fcbee3220639495b6(), fontFamilyName, true);

		// A name flagged by acgh() gets an empty WPF FontFamily instead of one built from the
		// catalog asset.
		var fontFamily = !fontFamilyNameAsset.acgh() ? FontFamilyFactory.amma(fontFamilyNameAsset.acgb(), fontFamilyNameAsset.acgc()) : new FontFamily();

		FontFamily fallbackFontFamily = null;

		// The WPF fallback family is built only when a second name exists; otherwise null is
		// passed to Typeface.
		if (a.__nb52430c9fb7d3b7bab944fd8() != null)
		{
			fontFamilyNameAsset = FontCatalog.kew(a.__nb52430c9fb7d3b7bab944fd8(), fontFamilyName, true);
			fallbackFontFamily = FontFamilyFactory.amma(fontFamilyNameAsset.acgb(), fontFamilyNameAsset.acgc());
		}

		return new Typeface(fontFamily,
			(FontStyle)fontFamilyName.abqh(),
			(FontWeight)fontFamilyName.abqi(),
			(FontStretch)fontFamilyName.abqj(),
			fallbackFontFamily);
	}
}
