/// <summary>
/// Caches fonts per instance: standard fonts keyed by label and embedded fonts keyed by URI.
/// Resolve replaces a cached font whose afjn() holds with one built from it. On a miss, it asks the
/// parent cache or creates the font. Load and the one-argument Resolve choose the path from the
/// element a relationship maps to. ReleaseAll and ResetAll call one method on every cached font.
/// </summary>
internal sealed class ResourceCache2
{
	/// <summary>
	/// Uri equality ignores the fragment, so this comparer also compares fragments. URIs that
	/// differ only after '#' stay separate keys.
	/// </summary>
	private sealed class UriFragmentComparer : global::System.Collections.Generic.IEqualityComparer<global::System.Uri>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public static readonly ResourceCache2.UriFragmentComparer Instance = new ResourceCache2.UriFragmentComparer();

		public bool Equals(global::System.Uri first, global::System.Uri second)
		{
			return first == second && first.Fragment == second.Fragment;
		}

		public int GetHashCode(global::System.Uri uri)
		{
			int num = uri.GetHashCode();
			string text = uri.Fragment;
			if (!string.IsNullOrEmpty(text))
			{
				// Only a non-empty fragment alters the hash, so a URI without one hashes as the
				// Uri itself does.
				num ^= text.GetHashCode();
			}
			return num;
		}
	}

	private readonly dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd source;

	private readonly ResourceCache2 parent;

	private bool disposed;

	private readonly global::System.Collections.Generic.Dictionary<string, bdp> standardFonts = new global::System.Collections.Generic.Dictionary<string, bdp>();

	private readonly global::System.Collections.Generic.Dictionary<global::System.Uri, lin> embeddedFonts = new global::System.Collections.Generic.Dictionary<global::System.Uri, lin>(ResourceCache2.UriFragmentComparer.Instance);

	/// <summary>
	/// Static and shared by every cache, with one slot per standard-font value, so those values
	/// must lie between 0 and 14.
	/// </summary>
	private static global::System.Collections.Generic.Dictionary<char, int>[] charMaps = new global::System.Collections.Generic.Dictionary<char, int>[15];

	public ResourceCache2(dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd source, ResourceCache2 parent = null)
	{
		this.source = source;
		this.parent = parent;
	}

	private static global::System.Collections.Generic.Dictionary<char, int> GetCharMap(dlf standardFont, GlyphMap2 glyphs)
	{
		int num = (int)standardFont;
		global::System.Collections.Generic.Dictionary<char, int> dictionary = charMaps[num];
		if (dictionary == null)
		{
			// Built on the first request for that font from the given glyph map. Each entry maps a
			// glyph key cast to char to bckd() × 1000, rounded to the nearest int.
			charMaps[num] = (dictionary = global::System.Linq.Enumerable.ToDictionary(glyphs, (global::System.Collections.Generic.KeyValuePair<int, GlyphInfo> e) => (char)e.Key, (global::System.Collections.Generic.KeyValuePair<int, GlyphInfo> e) => (int)System.Math.Round(e.Value.bckd() * 1000.0)));
		}
		return dictionary;
	}

	public bool IsDisposed()
	{
		return disposed;
	}

	internal void SetDisposed(bool value)
	{
		disposed = value;
	}

	public cbj Resolve(Side2 side, FontDescriptor descriptor)
	{
		if (side != null)
		{
			string key = side.GetLabel();
			bdp value;
			if (standardFonts.TryGetValue(key, out value))
			{
				// A cached font for which afjn() holds is not handed out again; a new bdp made
				// from it replaces it in the cache.
				if (value.afjn())
				{
					standardFonts[key] = (value = new bdp(value));
				}
				return value;
			}
			if (parent != null)
			{
				// With a parent, the font comes from the parent and is cached here as well, so
				// later calls no longer reach the parent.
				standardFonts.Add(key, value = (bdp)parent.Resolve(side, descriptor));
				return value;
			}
			if (dad.amqt(key, out var standardFont))
			{
				standardFonts.Add(key, value = new bdp(fls.bblq(standardFont), ResourceCache2.GetCharMap(standardFont, side.__ndb245fcec58df10ad39c9548())));
				return value;
			}
		}
		// Reached when side is null, or when its label was not cached, no parent exists and it is
		// not a known standard font.
		global::System.Uri uri = descriptor.xmr().bxio();
		if (!embeddedFonts.TryGetValue(uri, out var value2))
		{
			global::System.Collections.Generic.Dictionary<global::System.Uri, lin> dictionary = embeddedFonts;
			global::System.Uri key2 = uri;
			lin value3 = ((parent == null) ? new lin(descriptor.xoz(), source) : ((lin)parent.Resolve(side, descriptor)));
			value2 = value3;
			dictionary.Add(key2, value3);
		}
		else if (value2.afjn())
		{
			embeddedFonts[uri] = (value2 = new lin(value2));
		}
		return value2;
	}

	public CellReference2 Load(PackageRelationship relationship)
	{
		StyledElementBase element = grx.bjqf(relationship);
		// A locked element without a label is swapped for the element of a fixed fallback
		// relationship before dispatch.
		if (element.IsLocked() && element.GetLabel() == null)
		{
			element = grx.bjqf(new PackageRelationship(StringTable.GetLabel(-535786576)));
		}
		object obj = (element.IsLocked() ? this.Resolve(((Side2)element), ((FontDescriptor)null)) : this.Resolve(((Side2)null), ((FontDescriptor)element)));
		return ((cbj)obj).__n8b6cf50f5d36a4fb063e8af5();
	}

	public cbj Resolve(PackageRelationship relationship)
	{
		StyledElementBase element = grx.bjqf(relationship);
		if (element.IsLocked())
		{
			return this.Resolve(((Side2)element), ((FontDescriptor)null));
		}
		return this.Resolve(((Side2)null), ((FontDescriptor)element));
	}

	public void ReleaseAll()
	{
		// Once the cache is marked disposed the fonts are left alone. This method does not set
		// that flag itself.
		if (IsDisposed())
		{
			return;
		}
		foreach (global::System.Collections.Generic.KeyValuePair<string, bdp> item in standardFonts)
		{
			item.Value.__n0abc33d7f68e3cffc11fec5e();
		}
		foreach (global::System.Collections.Generic.KeyValuePair<global::System.Uri, lin> item2 in embeddedFonts)
		{
			item2.Value.__n0abc33d7f68e3cffc11fec5e();
		}
	}

	public void ResetAll()
	{
		foreach (global::System.Collections.Generic.KeyValuePair<string, bdp> item in standardFonts)
		{
			item.Value.__n29121a106289fdd4eee1b857();
		}
		foreach (global::System.Collections.Generic.KeyValuePair<global::System.Uri, lin> item2 in embeddedFonts)
		{
			item2.Value.__n29121a106289fdd4eee1b857();
		}
	}
}
