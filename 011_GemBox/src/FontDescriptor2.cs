/*
 * Describes a requested font by name, weight, stretch and style, with an optional fallback name,
 * and exposes that data through IFormatState. Resolving to a concrete font, equality and hashing
 * are all delegated to EqualityHelper. The descriptor itself holds only the request plus a format
 * key and a suppression flag, which the interface can read and set. The With methods return the
 * same instance when a value is unchanged. Otherwise they build a new descriptor from the name and
 * description only, so the fallback name and format key are not carried over.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class FontDescriptor2 : IFormatState, IEquatable<IFormatState>, IEquatable<FontDescriptor2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly FontDescription Description;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ComponentUri fallbackName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontBase2 formatKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool suppressed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ComponentUri name;

	/// <summary>
	/// Builds a descriptor with the default description and no fallback name; the guard rejects a
	/// null name.
	/// </summary>
	public FontDescriptor2(string name)
	{
		Guard2.AssertArgumentNotNull(name, StringTable.GetString(-1060723753));
		this.name = new ComponentUri(name);
		this.Description = FontDescription.Default;
	}

	/// <summary>
	/// Public form that uses the default family from FontDefaults as the fallback name.
	/// </summary>
	public FontDescriptor2(ComponentUri name, FontSlant weight, FontStretch stretch, FontStyle style)
		: this(name, weight, stretch, style, FontDefaults.GetDefaultFamily())
	{ }

	internal FontDescriptor2(ComponentUri name, FontSlant weight, FontStretch stretch, FontStyle style, ComponentUri fallbackName)
	{
		// Each enum value is stored through its integer value in a new FontDescription.
		this.name = name ?? throw new ArgumentNullException(StringTable.GetString(-1061096445));
		this.Description = new FontDescription(new WeightValue((int)weight), new StretchValue((int)stretch), new StyleValue((int)style));
		this.fallbackName = fallbackName;
	}

	internal FontDescriptor2(ComponentUri name, FontDescription description, FontBase2 formatKey)
	{
		this.name = name;
		this.Description = description;
		this.formatKey = formatKey;
	}

	private FontDescriptor2(ComponentUri name, FontDescription description)
	{
		this.name = name;
		this.Description = description;
	}

	public ComponentUri GetName() => this.name;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal FontBase2 ResolvedFont
	{
		// Resolve runs even when suppressed; only the result is discarded.
		get
		{
			FontBase2 font = EqualityHelper.Resolve(this);
			if (!this.suppressed)
				return font;

			return null;
		}
	}

	public FontSlant GetWeight() => (FontSlant)this.Description.GetWeight().Value;

	public FontStretch GetStretch() => (FontStretch)this.Description.GetStretch().GetValue();

	public FontStyle GetStyle() => (FontStyle)this.Description.GetStyle().GetValue();

	/// <summary>
	/// Like the two properties after it, this resolves the font on each call and reads from the
	/// result.
	/// </summary>
	public FontFace2 GetFontFace() => (FontFace2)EqualityHelper.Resolve(this).GetFlags();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal string DeviceFontName => EqualityHelper.Resolve(this).GetFamilyName();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ICollection<int> DeviceFontCharacters => EqualityHelper.Resolve(this).GetCharacterMap().Keys;

	internal FontDescriptor2 WithName(ComponentUri name)
	{
		// Returns this when the names are equal, rather than allocating a new descriptor.
		if (this.GetName().Equals(name))
			return this;

		return new FontDescriptor2(name, this.Description);
	}

	internal FontDescriptor2 WithWeight(FontSlant weight)
	{
		if (weight == this.GetWeight())
			return this;

		return new FontDescriptor2(this.GetName(), new FontDescription(new WeightValue((int)weight), this.Description.GetStretch(), this.Description.GetStyle()));
	}

	internal FontDescriptor2 WithStretch(FontStretch stretch)
	{
		if (stretch == this.GetStretch())
			return this;

		return new FontDescriptor2(this.GetName(), new FontDescription(this.Description.GetWeight(), new StretchValue((int)stretch), this.Description.GetStyle()));
	}

	internal FontDescriptor2 WithStyle(FontStyle style)
	{
		if (style == this.GetStyle())
			return this;

		return new FontDescriptor2(this.GetName(), new FontDescription(this.Description.GetWeight(), this.Description.GetStretch(), new StyleValue((int)style)));
	}

	public bool Equals(FontDescriptor2 other) => EqualityHelper.AreEqual(this, other);

	public override bool Equals(object obj)
	{
		var other = obj as FontDescriptor2;
		// Any object that is not a FontDescriptor2, including null, is unequal.
		return other != null && EqualityHelper.AreEqual(this, other);
	}

	public override int GetHashCode() => EqualityHelper.GetHash(this);

	public override string ToString()
	{
		// The result is the name between two copies of one delimiter string. A separator and the
		// enum name follow for each of style, stretch and weight that differs from its default, in
		// that order.
		string result = StringTable.GetString(-1060723206) + this.GetName().ToString() + StringTable.GetString(-1060723206);

		if (this.GetStyle() != FontStyle.Normal)
			result = result + StringTable.GetString(-1060707010) + this.GetStyle().ToString();

		if (this.GetStretch() != FontStretch.Normal)
			result = result + StringTable.GetString(-1060707010) + this.GetStretch().ToString();

		if (this.GetWeight() != default(FontSlant))
			result = result + StringTable.GetString(-1060707010) + this.GetWeight().ToString();

		return result;
	}

	internal bool HasCharacter(int character) => EqualityHelper.Resolve(this).HasGlyph(character);

	bool IEquatable<IFormatState>.Equals(IFormatState other) => EqualityHelper.AreEqual(this, other);

	/// <summary>
	/// These members map the name, description and fallback name onto the interface's style,
	/// fill-mode and line-style accessors.
	/// </summary>
	IStyleRecord IFormatState.GetFontStyle() => this.GetName();

	FontDescription IFormatState.GetFillMode() => this.Description;

	IStyleRecord IFormatState.GetLineStyle() => this.fallbackName;

	FontBase2 IFormatState.GetFormatKey() => this.formatKey;

	void IFormatState.SetFormatKey(FontBase2 key) => this.formatKey = key;

	bool IFormatState.IsEnabled() => this.suppressed;

	void IFormatState.SetEnabled(bool value) => this.suppressed = value;

	/// <summary>
	/// This type always reports false.
	/// </summary>
	bool IFormatState.IsSynthetic() => false;
}
