/*
 * Abstract font whose subclasses supply metrics, names, descriptors and glyph lookup. This base
 * adds value equality, a read-only IFormatState view, synthetic-style bounds adjustment and a
 * lazily built WPF Typeface. Equality, hashing and ToString all go through EqualityHelper, so
 * subclasses cannot make them disagree. The cached typeface is the one mutable field, and
 * ClearTypeface drops it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

internal abstract class FontBase2 : IFormatState, IEquatable<IFormatState>, IEquatable<FontBase2>, IComparable<FontDescription>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Typeface typeface;

	public abstract bool IsStandalone();
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract Uri BaseUri
	{
		get;
	}

	protected abstract FontDescriptor CreateMetrics();
	internal abstract void SetMetrics(FontDescriptor metrics);
	[SpecialName]
	public abstract FontDescription GetFillMode();

	public abstract void SetDescriptor(FontDescription value);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract IEnumerable<KeyValuePair<CultureInfo, string>> CultureNames
	{
		get;
	}

	public abstract double GetSize();

	internal abstract double GetEmScale();
	public abstract double GetWeight();

	public abstract int TryMapCodePoint(out int glyphIndex, IMetricsProvider provider);

	public abstract double GetAscent();
	public abstract void SetAscent(double value);

	public abstract double GetDescent();
	public abstract void SetDescent(double value);

	public abstract double GetLineGap();
	public abstract void SetLineGap(double value);

	public abstract double GetCapHeight();
	public abstract void SetCapHeight(double value);

	public abstract double GetXHeight();
	public abstract void SetXHeight(double value);

	public abstract double GetItalicAngle();
	public abstract void SetItalicAngle(double value);

	internal abstract bool HasGlyph(int glyphIndex);

	protected abstract FontBase2 CloneFont();

	protected FontBase2()
	{
	}

	internal virtual int GetFaceIndex()
	{
		// GetMetrics calls CreateMetrics anew, so the face index follows whatever descriptor the
		// subclass builds at that moment.
		return GetMetrics().FaceIndex;
	}

	public FontDescriptor GetMetrics()
	{
		return CreateMetrics();
	}

	public virtual bool UsesEmboldening()
	{
		return false;
	}

	public virtual bool UsesSkew()
	{
		return false;
	}

	public virtual string GetFamilyName()
	{
		return null;
	}

	public virtual void SetFamilyName(string value)
	{
		throw new NotSupportedException(StringTable.GetString(-1061019092));
	}

	public virtual PagedDictionary GetFontTables()
	{
		return PagedDictionary.Empty;
	}

	public virtual ushort GetFlags()
	{
		return 0;
	}

	public virtual bool IsEmbeddable()
	{
		return false;
	}

	public ReadOnlyDictionaryWrapper EnumerateCultureNames()
	{
		return new ReadOnlyDictionaryWrapper(CultureEnumerator.Create(CultureNames), true);
	}

	public IDictionary<CultureKey, string> GetNameTable()
	{
		// Holds a single entry: the default culture key mapped to a name built from the
		// descriptor's style, weight and stretch.
		return new Dictionary<CultureKey, string> { { CultureKey.GetDefault(), BuildFaceName() } };
	}

	protected string BuildFaceName()
	{
		return FontNameBuilder.Build(GetFillMode().GetStyle(), GetFillMode().GetWeight(), GetFillMode().GetStretch(), null, null, null, null);
	}

	public int CompareTo(FontDescription description)
	{
		return GetFillMode().CompareTo(description);
	}

	public bool Equals(FontBase2 value)
	{
		return EqualityHelper.AreEqual(this, value);
	}

	public sealed override bool Equals(object obj)
	{
		FontBase2 font = obj as FontBase2;
		// Null and objects of any other type compare unequal; GetHashCode is sealed alongside, so
		// equal fonts keep equal hashes.
		if (font == null)
		{
			return false;
		}
		return EqualityHelper.AreEqual(this, font);
	}

	public sealed override int GetHashCode()
	{
		return EqualityHelper.GetHash(this);
	}

	public override string ToString()
	{
		return EqualityHelper.Format(this);
	}

	internal FontBase2 GetParent()
	{
		return CloneFont();
	}

	internal Bounds3 ApplySyntheticStyles(Bounds3 bounds, Vector2 origin, double size)
	{
		if (UsesSkew())
		{
			// Skew slants the glyph box: the left edge moves left by SkewFactor times the depth
			// below the origin, and the width grows by that amount plus SkewFactor times the
			// height above the origin.
			double below = TextStyle.SkewFactor * (bounds.GetBottom() - origin.Y);
			double above = TextStyle.SkewFactor * (origin.Y - bounds.GetTop());
			bounds = new Bounds3(bounds.GetX() - below, bounds.GetY(), bounds.GetWidth() + below + above, bounds.GetHeight());
		}
		if (UsesEmboldening())
		{
			// The literal is the float 0.01 widened to double; for size 12, each axis is inflated
			// by about 0.12.
			double offset = 0.009999999776482582 * size;
			bounds.Inflate(offset, offset);
		}
		return bounds;
	}

	bool IEquatable<IFormatState>.Equals(IFormatState value)
	{
		return EqualityHelper.AreEqual(this, value);
	}

	IStyleRecord IFormatState.GetFontStyle()
	{
		return GetMetrics();
	}

	IStyleRecord IFormatState.GetLineStyle()
	{
		return null;
	}

	FontBase2 IFormatState.GetFormatKey()
	{
		return this;
	}

	void IFormatState.SetFormatKey(FontBase2 value)
	{
		throw new InvalidOperationException();
	}

	bool IFormatState.IsEnabled()
	{
		return false;
	}

	void IFormatState.SetEnabled(bool value)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Consistent with the setters above, which always throw InvalidOperationException.
	/// </summary>
	bool IFormatState.IsImmutable()
	{
		return true;
	}

	internal Typeface GetTypeface(FontCache cache)
	{
		if (typeface == null)
		{
			FontDescription description;
			// On the font-cache path a non-standalone font is cast to TextStyle, so any
			// non-standalone subclass must be one; a FontFamily2 family yields the factory's
			// typeface for the face variant.
			if (cache != null && !IsStandalone())
			{
				FontFace3 face = ((TextStyle)this).GetFontFace();
				FontFamily2 family = (object)face.GetFontFamily() as FontFamily2;
				if (family != null)
				{
					return cache.GetTypefaceFactory().Create(family, face.GetVariant());
				}
			}
			description = GetFillMode();
			// Otherwise builds the typeface from the metrics family at this face index, the
			// descriptor's style, weight and stretch, and the optional fallback family, and keeps
			// it until ClearTypeface.
			typeface = new Typeface(GetMetrics().GetFamily(GetFaceIndex()), (FontStyle)description.GetStyle(), (FontWeight)description.GetWeight(), (FontStretch)description.GetStretch(), AssemblyResourceReader.GetFallbackDescriptor()?.GetFamily());
		}
		return typeface;
	}

	internal virtual void ClearTypeface()
	{
		typeface = null;
	}
}
