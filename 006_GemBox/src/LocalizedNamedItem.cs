/*
 * Abstract base for a named item exposed through IItem. Subclasses supply the info object, the
 * identifier, localized names, the numeric components and cloning. This class fixes equality,
 * hashing and text form through FaceUtilities, and seals Equals and GetHashCode so every subclass
 * compares through the same helper. GetNameMap builds a single invariant-culture name from the
 * identifier's style, weight and stretch. AdjustBounds widens or scales bounds according to two
 * virtual switches, both false by default.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;

internal abstract class LocalizedNamedItem : IItem, IEquatable<IItem>, IEquatable<LocalizedNamedItem>, IComparable<FontKey2>
{
	#region Abstract members

	public abstract bool IsValid();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract Uri SourceUri { get; }

	protected abstract FontCollection GetInfoCore();

	internal abstract void SetInfo(FontCollection info);

	public abstract FontKey2 Identifier { get; }

	public abstract void SetIdentifier(FontKey2 identifier);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal abstract IEnumerable<KeyValuePair<CultureInfo, string>> LocalizedNames { get; }

	public abstract double Component1();

	internal abstract double Component2();

	public abstract double Component3();

	public abstract int Resolve(out int index, ClipState state);

	public abstract double Component4();

	public abstract void SetComponent4(double value);

	public abstract double Component5();

	public abstract void SetComponent5(double value);

	public abstract double Component6();

	public abstract void SetComponent6(double value);

	public abstract double Component7();

	public abstract void SetComponent7(double value);

	public abstract double Component8();

	public abstract void SetComponent8(double value);

	public abstract double Component9();

	public abstract void SetComponent9(double value);

	internal abstract bool ContainsIndex(int index);

	protected abstract LocalizedNamedItem CloneCore();
	#endregion

	#region Constructors

	protected LocalizedNamedItem()
	{
	}
	#endregion

	#region Methods

	/// <summary>
	/// Goes through GetInfo, so a GetInfoCore that returns null makes this throw
	/// NullReferenceException.
	/// </summary>
	internal virtual int GetInfoId() =>
		this.GetInfo().Id;

	public FontCollection GetInfo() =>
		this.GetInfoCore();

	public virtual bool ShouldScaleWidth() =>
		false;

	public virtual bool ShouldOffsetY() =>
		false;

	public virtual string GetLabel() =>
		null;

	/// <summary>
	/// Throws NotSupportedException unless overridden, while GetLabel returns null in the base
	/// class.
	/// </summary>
	public virtual void SetLabel(string value) =>
		throw new NotSupportedException(ResourceStrings.GetString(-1865142676));

	public virtual FontEffectCollection GetStyle() =>
		FontEffectCollection.Empty;

	public virtual ushort GetFlags() =>
		0;

	public virtual bool IsSpecial() =>
		false;

	/// <summary>
	/// Converts LocalizedNames to a culture-key dictionary and wraps it, passing true to the
	/// wrapper.
	/// </summary>
	public DictionaryWrapper2 CreateNameTable() =>
		new DictionaryWrapper2(LocalizationExtensions.ToCultureKeyDictionary(this.LocalizedNames), true);

	/// <summary>
	/// Unlike CreateNameTable, this ignores LocalizedNames. It returns a fresh one-entry map from
	/// the invariant culture key to the name built from Identifier.
	/// </summary>
	public IDictionary<CultureKey, string> GetNameMap() =>
		new Dictionary<CultureKey, string> { { CultureKey.GetInvariant(), this.BuildFullName() } };

	/// <summary>
	/// Only style, weight and stretch come from Identifier; the other four inputs are passed as
	/// null.
	/// </summary>
	protected string BuildFullName() =>
		FontResolver2.BuildFontName(this.Identifier.GetStyle(), this.Identifier.GetWeight(), this.Identifier.GetStretch(), null, null, null, null);

	public int CompareTo(FontKey2 other) =>
		this.Identifier.CompareTo(other);

	public bool Equals(LocalizedNamedItem other) =>
		FaceUtilities.AreEqual(this, other);

	/// <summary>
	/// Null or any object that is not a LocalizedNamedItem is never equal. Otherwise the result
	/// matches Equals(LocalizedNamedItem).
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		var other = obj as LocalizedNamedItem;

		if (other == null)
			return false;

		return FaceUtilities.AreEqual(this, other);
	}

	public sealed override int GetHashCode() =>
		FaceUtilities.ComputeHashCode(this);

	public override string ToString() =>
		FaceUtilities.Describe(this);

	internal LocalizedNamedItem Clone() =>
		this.CloneCore();

	internal Bounds AdjustBounds(Bounds bounds, Vector2 position, double fontSize)
	{
		if (this.ShouldOffsetY())
		{
			// The left edge moves out by dy and the right edge by dy plus scaleOffset, while top
			// and bottom stay put. Taking PointsToUnits as 1 with baseline 10, descent 2 and
			// position.Y 4: dy is 6 and scaleOffset is 2. Left shifts by -6 and right by +8.
			var dy = CmapTable.PointsToUnits * (bounds.GetBaseline() - position.Y);
			var scaleOffset = CmapTable.PointsToUnits * (position.Y - bounds.GetDescent());
			bounds = new Bounds(bounds.GetLeft() - dy, bounds.GetTop(), bounds.GetRight() + dy + scaleOffset, bounds.GetBottom());
		}

		if (this.ShouldScaleWidth())
		{
			// The scale is the font size divided by 100 on both axes, so a size of 12 gives 0.12.
			var mul = 0.01f * fontSize;

			bounds.SetScale(mul, mul);
		}

		return bounds;
	}

	bool IEquatable<IItem>.Equals(IItem other) =>
		FaceUtilities.AreEqual(this, other);

	/// <summary>
	/// As an IItem, the owner is the info object, there is no parent and the item is itself. It
	/// reports shared and never locked, and setting the item or the lock throws
	/// InvalidOperationException.
	/// </summary>
	DocumentObject IItem.GetOwner() =>
		this.GetInfo();

	DocumentObject IItem.GetParent() =>
		null;

	LocalizedNamedItem IItem.GetItem() =>
		this;

	void IItem.SetItem(LocalizedNamedItem item) =>
		throw new InvalidOperationException();

	bool IItem.IsLocked() =>
		false;

	void IItem.SetLocked(bool value) =>
		throw new InvalidOperationException();

	bool IItem.IsShared() =>
		true;
	#endregion
}
