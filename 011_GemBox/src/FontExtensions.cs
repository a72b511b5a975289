/*
 * Extension methods that resolve a font descriptor for a style record from the record's resource
 * key, and that compare, hash and name records by that key. GetOrResolveFont caches the resolved
 * font on the record. When the lookup fails it falls back to a default font and sets the record's
 * enabled flag. TryGetFont returns a font only for descriptor records, keys that satisfy vwq, or
 * single-entry keys that resolved without that fallback. GetFamilyNames joins the resolvable
 * entries of the key into one comma-separated name.
 */
using System;
using System.Text;
using System.Windows.Media;

internal static class FontExtensions
{
	internal static ResourceKey NormalizeInfo(this IStyleRecord record)
	{
		// Works on the record's key through a ref, so vwv acts on the stored key before it is
		// returned.
		ref ResourceKey key = ref record.GetRecord();
		key.vwv();
		return key;
	}

	public static FontDescriptor GetOrResolveFont(this IStyleRecord record)
	{
		FontDescriptor font = record.GetFormatKey();
		// The lookup runs only on the first call. Later calls return the cached font and leave the
		// enabled flag as it was.
		if (font == null)
		{
			font = AssemblyResourceReader.xkq(record.NormalizeInfo());
			// The flag is true exactly when the key lookup failed and the default font is about to
			// be used.
			record.SetEnabled(font == null);
			if (font == null)
			{
				font = AssemblyResourceReader.xkj();
			}
			record.SetFormatKey(font);
			// Throws if the setter did not keep the font. The message includes the key's name.
			if (record.GetFormatKey() == null)
			{
				throw new InvalidOperationException(StringTable.bvwc(-1060795269) + record.GetRecord().vwl() + StringTable.bvwc(-1060795297));
			}
		}
		return font;
	}

	internal static FontDescriptor TryGetFont(this IStyleRecord record)
	{
		if (record.__n13bcbe42ed766ba945b21abd())
		{
			return (FontDescriptor)record;
		}
		ref ResourceKey reference = ref record.GetRecord();
		if (reference.vwq())
		{
			return record.GetFormatKey();
		}
		if (reference.vwt() == 1)
		{
			FontDescriptor font = record.GetOrResolveFont();
			// The font is returned only if it came from the key and not from the default fallback.
			if (!record.IsEnabled())
			{
				return font;
			}
		}
		return null;
	}

	public static bool IsSameFont(this IStyleRecord record, IStyleRecord other)
	{
		if (other == null)
		{
			return false;
		}
		if (record == other)
		{
			return true;
		}
		ref ResourceKey reference = ref record.GetRecord();
		ref ResourceKey arg = ref other.GetRecord();
		// When the key satisfies vwq, records compare by identity. Since identity was already
		// checked above, this branch yields false.
		if (reference.vwq())
		{
			return record == other;
		}
		return reference.vww(ref arg);
	}

	public static int GetFontHashCode(this IStyleRecord record)
	{
		ref ResourceKey reference = ref record.GetRecord();
		// Uses the identity hash in the same case that IsSameFont compares by identity, so equal
		// records hash alike.
		if (reference.vwq())
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(record);
		}
		return reference.GetHashCode();
	}

	public static string GetFontName(this IStyleRecord record)
	{
		ref ResourceKey reference = ref record.GetRecord();
		if (!reference.vwq())
		{
			return reference.vwl();
		}
		return string.Empty;
	}

	public static FontFamily GetFontFamily(this IStyleRecord record)
	{
		if (record.__n13bcbe42ed766ba945b21abd())
		{
			return ((FontDescriptor)record).GetFamily();
		}
		FontDescriptor font = record.TryGetFont();
		if (font != null)
		{
			return font.GetFamily();
		}
		// The last resort builds a family from the joined names that GetFamilyNames produces.
		ResourceKey key = record.GetFamilyNames(FontDescription.aanf, false);
		return afs.rnw(key.vwk(), key.vwl());
	}

	internal static ResourceKey GetFamilyNames(this IStyleRecord record, FontDescription description, bool useFaceIndex)
	{
		Uri uri = null;
		StringBuilder stringBuilder = new StringBuilder();
		ResourceKey key = record.NormalizeInfo();
		// Only entries whose font spec shares the uri of the first accepted spec are appended. For
		// entries resolving to A at U, B at V and C at U, the text is "A,C," before trimming.
		for (int i = 0; i < key.vwt(); i++)
		{
			FontBase2 fontBase = AssemblyResourceReader.xlc(key[i], description);
			if (fontBase != null)
			{
				FontDescriptor font = fontBase.GetMetrics();
				// useFaceIndex chooses the face index from the resolved font entry rather than the
				// descriptor's own index.
				ResourceKey spec = font.GetSpec(useFaceIndex ? fontBase.GetFaceIndex() : font.bfik);
				if (!spec.vwq())
				{
					if (stringBuilder.Length == 0)
					{
						uri = spec.vwk();
						stringBuilder.Append(spec.vwl()).Append(',');
					}
					else if (spec.vwk() == uri)
					{
						stringBuilder.Append(spec.vwl()).Append(',');
					}
				}
			}
		}
		if (stringBuilder.Length <= 0)
		{
			return ResourceKey.vwf;
		}
		// Drops the trailing comma. The length check above guarantees at least one name followed
		// by a comma.
		stringBuilder.Length--;
		return ResourceKey.vwm(uri, stringBuilder.ToString());
	}
}
