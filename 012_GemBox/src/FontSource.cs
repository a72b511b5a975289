/*
 * Base for a single font face. Subclasses supply the face properties, metrics, glyph lookup,
 * family and fallback, and this class adds shared behavior on top. Equality, hashing and ToString
 * all go through the same font-key helpers, so two instances with the same key match in sets and
 * dictionaries. As a FontFamily2, a face reports itself as its own resolved, unshared source. It
 * also widens glyph bounds for skew and emboldening and builds a WPF Typeface, caching it only
 * when no format context cache supplies one.
 */
using System;

internal abstract class FontSource : FontFamily2, System.IEquatable<FontFamily2>, System.IEquatable<FontSource>, System.IComparable<FaceProperties>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private System.Windows.Media.Typeface typeface;

	public abstract bool IsPlaceholder();

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal abstract System.Uri SourceUri { get; }

	protected abstract FontFace CreateFamily();

	internal abstract void AssignFamily(FontFace family);

	[System.Runtime.CompilerServices.SpecialName]
	public abstract FaceProperties GetFace();

	public abstract void Face(FaceProperties face);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal abstract System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Globalization.CultureInfo, string>> LocalizedNames { get; }

	public abstract double Baseline();

	internal abstract double NominalSize();

	public abstract double LineSpacing();

	public abstract int GetGlyphIndex(out int glyphIndex, EvaluatorBase evaluator);

	public abstract double CapsHeight();

	public abstract void Baseline(double value);

	public abstract double XHeight();

	public abstract void SetXHeight(double value);

	public abstract double UnderlinePosition();

	public abstract void SetUnderlinePosition(double value);

	public abstract double UnderlineThickness();

	public abstract void SetUnderlineThickness(double value);

	public abstract double StrikethroughPosition();

	public abstract void SetStrikethroughPosition(double value);

	public abstract double StrikethroughThickness();

	public abstract void SetStrikethroughThickness(double value);

	internal abstract bool HasGlyph(int codePoint);

	protected abstract FontSource CreateFallback();

	protected FontSource()
	{
	}

	internal virtual int GetFaceIndex()
	{
		return GetFamily().FaceIndex;
	}

	/// <summary>
	/// Calls CreateFamily on every access, so whether the family is reused or rebuilt is up to the
	/// subclass.
	/// </summary>
	public FontFace GetFamily()
	{
		return CreateFamily();
	}

	public virtual bool NeedsEmboldening()
	{
		return false;
	}

	public virtual bool NeedsSkew()
	{
		return false;
	}

	public virtual string DeviceFontName()
	{
		return null;
	}

	/// <summary>
	/// Setting a device font name throws unless a subclass overrides this setter.
	/// </summary>
	public virtual void DeviceFontName(string value)
	{
		throw new System.NotSupportedException(StringResources.GetString(1104275907));
	}

	public virtual ItemStyle Classification()
	{
		return ItemStyle.Empty;
	}

	public virtual ushort FamilyClass()
	{
		return 0;
	}

	public virtual bool IsEmbedded()
	{
		return false;
	}

	public ReadOnlyDictionaryWrapper GetLocalizedNames()
	{
		return new ReadOnlyDictionaryWrapper(CultureHelper.ToLanguageDictionary(LocalizedNames), true);
	}

	/// <summary>
	/// Returns a new one-entry dictionary under the invariant language, holding a name built from
	/// style, weight and stretch.
	/// </summary>
	public System.Collections.Generic.IDictionary<ColorSpec, string> GetNames()
	{
		return new System.Collections.Generic.Dictionary<ColorSpec, string>
		{
			{
				ColorSpec.GetInvariant(),
				BuildFontName()
			}
		};
	}

	protected string BuildFontName()
	{
		return FontMatcher.BuildFaceName(GetFace().GetStyle(), GetFace().GetWeight(), GetFace().GetStretch(), null, null, null, null);
	}

	public int CompareTo(FaceProperties other)
	{
		return GetFace().CompareTo(other);
	}

	public bool Equals(FontSource other)
	{
		return TypefaceExtensions.SameFontKey(this, other);
	}

	/// <summary>
	/// Sealed together with GetHashCode so subclasses cannot make equality and hashing disagree;
	/// any argument that is not a FontSource compares unequal.
	/// </summary>
	public sealed override bool Equals([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] object obj)
	{
		FontSource other = obj as FontSource;
		if (other == null)
		{
			return false;
		}
		return TypefaceExtensions.SameFontKey(this, other);
	}

	public sealed override int GetHashCode()
	{
		return TypefaceExtensions.FontKeyHashCode(this);
	}

	public override string ToString()
	{
		return TypefaceExtensions.FontKeyToString(this);
	}

	internal FontSource GetFallback()
	{
		return CreateFallback();
	}

	/// <summary>
	/// Skew widens the box in proportion to its extent below and above origin.Y: with skew factor
	/// s, top 0, bottom 10 and origin.Y 8, X moves left by 2s and width grows by 10s. Emboldening
	/// then inflates the result by about 0.01 of the size, so 0.2 for size 20.
	/// </summary>
	internal Bounds ApplyEffects(Bounds bounds, System.Numerics.Vector2 origin, double size)
	{
		if (NeedsSkew())
		{
			double num = CachedTypeface.SkewFactor * (bounds.GetBottom() - origin.Y);
			double num2 = CachedTypeface.SkewFactor * (origin.Y - bounds.GetTop());
			bounds = new Bounds(bounds.GetX() - num, bounds.GetY(), bounds.GetWidth() + num + num2, bounds.GetHeight());
		}
		if (NeedsEmboldening())
		{
			double num3 = 9.99999977648258E-03 * size;
			bounds.Inflate(num3, num3);
		}
		return bounds;
	}

	/// <summary>
	/// In the FontFamily2 members, the face is its own font source, its family is the primary
	/// source, there is no secondary source, and it always reports as resolved and unshared.
	/// </summary>
	bool System.IEquatable<FontFamily2>.Equals(FontFamily2 other)
	{
		return TypefaceExtensions.SameFontKey(this, other);
	}

	FontSource2 FontFamily2.GetPrimarySource()
	{
		return GetFamily();
	}

	FontSource2 FontFamily2.GetSecondarySource()
	{
		return null;
	}

	FontSource FontFamily2.GetFontSource()
	{
		return this;
	}

	/// <summary>
	/// Both interface setters throw, so the source and the shared flag cannot be changed through
	/// FontFamily2.
	/// </summary>
	void FontFamily2.SetFontSource(FontSource source)
	{
		throw new System.InvalidOperationException();
	}

	bool FontFamily2.IsShared()
	{
		return false;
	}

	void FontFamily2.SetIsShared(bool value)
	{
		throw new System.InvalidOperationException();
	}

	bool FontFamily2.IsResolved()
	{
		return true;
	}

	internal System.Windows.Media.Typeface GetTypeface(FormatContext context)
	{
		// The field is filled only on the direct-build path; a Typeface from the context cache is
		// returned without being stored, so that cache is consulted again on the next call.
		if (typeface == null)
		{
			if (context != null && !IsPlaceholder())
			{
				// A non-placeholder face that reaches this point is cast to CachedTypeface, so any
				// other subclass throws here.
				TypefaceKey key = ((CachedTypeface)this).GetTypefaceKey();
				// Only keys whose source is a FontCacheEntry use the context cache; other keys
				// fall through to building a Typeface directly.
				if (key.GetSource() is FontCacheEntry entry)
				{
					return context.GetTypefaceCache().GetTypeface(entry, key.GetFaceIndex());
				}
			}
			FaceProperties face = GetFace();
			// The default font set, when there is one, becomes the WPF fallback family.
			typeface = new System.Windows.Media.Typeface(GetFamily().ToWpfFamily(GetFaceIndex()), (System.Windows.FontStyle)face.GetStyle(), (System.Windows.FontWeight)face.GetWeight(), (System.Windows.FontStretch)face.GetStretch(), FontManager.GetDefaultFontSetStatic()?.ToWpfFamily());
		}
		return typeface;
	}

	/// <summary>
	/// Drops the cached Typeface so the next GetTypeface call rebuilds it.
	/// </summary>
	internal virtual void ClearTypeface()
	{
		typeface = null;
	}
}
