/*
 * Base for a font face that owns a fallback chain of sources and resolves WPF FontFamily objects
 * from FontKey values on demand. The family at FamilyIndex is created once and cached.
 * ResetIfMutable drops that cache and resets the chain items, but throws when the key's acgj() is
 * true. Equality, hashing and ToString all go through FontCatalog. The explicit FontSource2
 * members return this face, and both setters throw InvalidOperationException.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;

#region class FontFace

internal abstract class FontFace : FontSource2, IEquatable<FontSource2>, IEquatable<FontFace>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int FallbackIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontKey fontKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int FamilyIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly OwnedItemList fallbackChain;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CandidateGroupSet fontSet;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FontFamily resolvedFamily;

	public abstract bool UsesDefaultKey();

	public abstract ReadOnlyDictionaryWrapper GetMetricsSource();

	public abstract double GetFontSize();

	public abstract void SetFontSize(double value);

	public abstract double GetLineSpacing();

	public abstract void SetLineSpacing(double value);

	protected FontFace(FontKey key, int familyIndex, IList<FontSource> sources)
	{
		this.fontKey = key;
		this.FamilyIndex = familyIndex;
		// The chain is created with this face as its owner over the given sources.
		this.fallbackChain = new OwnedItemList(this, sources);
	}

	public OwnedItemList GetFallbackChain() => this.fallbackChain;

	internal CandidateGroupSet GetFontSetOverride() => this.fontSet;

	private void SetFontSet(CandidateGroupSet value) => this.fontSet = value;

	internal void AssignFontSet(CandidateGroupSet value) => SetFontSet(value);

	public FontKey GetFontKey() => this.fontKey;

	internal virtual bool IsPlaceholder() => false;

	public virtual ItemCollection GetRenderMode() => ItemCollection.Empty;

	internal void ResetIfMutable()
	{
		// Faces whose key reports acgj() cannot be reset; all others only lose their cached
		// family.
		if (GetFontKey().acgj())
		{
			throw new NotSupportedException(StringResources.GetString(1104275907));
		}

		ClearResolvedFamily();
	}

	/// <inheritdoc/>
	public bool Equals(FontFace other) => FontCatalog.IsSameAs(this, other);

	/// <inheritdoc/>
	public sealed override bool Equals(object obj) => obj is FontFace other && FontCatalog.IsSameAs(this, other);

	/// <inheritdoc/>
	public sealed override int GetHashCode() => FontCatalog.GetStableHashCode(this);

	/// <inheritdoc/>
	public sealed override string ToString() => FontCatalog.GetStringValue(this);

	bool IEquatable<FontSource2>.Equals(FontSource2 other) => FontCatalog.IsSameAs(this, other);

	ref FontKey FontSource2.__ncc5a3537282d38e3f0c8cf8f() => ref this.fontKey;

	FontFace FontSource2.__n4c286b607db06100e92b5552() => this;

	void FontSource2.__n3589a6930adc216736e47bd9(FontFace value) => throw new InvalidOperationException();

	bool FontSource2.__n994e5a39efd56fdad0e531e7() => false;

	void FontSource2.__n203cc88022f8784a9a367b97(bool value) => throw new InvalidOperationException();

	bool FontSource2.__n43f117c696a9e6aab9b6e4cf() => true;

	internal FontFamily GetResolvedFamily()
	{
		if (this.resolvedFamily is null)
		{
			this.resolvedFamily = CreateFontFamily(GetFontKeyAt(this.FamilyIndex));
		}

		return this.resolvedFamily;
	}

	/// <summary>
	/// The fallback chain is reset only when a family was cached, so a second call in a row does
	/// nothing.
	/// </summary>
	private void ClearResolvedFamily()
	{
		if (this.resolvedFamily is not null)
		{
			this.resolvedFamily = null;
			GetFallbackChain().ResetItems();
		}
	}

	/// <summary>
	/// Only FamilyIndex uses the cache; any other index builds a new FontFamily on every call.
	/// </summary>
	internal FontFamily GetResolvedFamily(int index)
	{
		if (index == this.FamilyIndex)
		{
			return GetResolvedFamily();
		}

		return CreateFontFamily(GetFontKeyAt(index));
	}

	internal FontKey GetFontKeyAt(int index)
	{
		// When acgj() is false, every index maps to acfw. Otherwise, if GetFontSetOverride().maf
		// holds more than one entry, index 0 gives acfw when UsesDefaultKey is true, or a key on a
		// fixed project value. Index 1 passes null, and other indices use the maf entry at that
		// index. Every key built here keeps this key's acgc().
		if (this.fontKey.acgj())
		{
			if (index == 0 && GetFontSetOverride().maf.Length > 1)
			{
				if (UsesDefaultKey())
				{
					return FontKey.acfw;
				}

				return FontKey.acge(ProjectLinks.HomepageUri, this.fontKey.acgc());
			}

			return FontKey.acge(index == 1 ? null : GetFontSetOverride().maf[index], this.fontKey.acgc());
		}

		return FontKey.acfw;
	}

	/// <summary>
	/// Derived faces may override how a key becomes a family; the default passes acgb() and acgc().
	/// </summary>
	protected virtual FontFamily CreateFontFamily(FontKey key)
	{
		return FontFamilyFactory.CreateFontFamily(key.acgb(), key.acgc());
	}
}

#endregion
