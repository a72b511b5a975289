/*
 * An ICC element of tag type ProfileSequenceIdentifier holding an ordered array of
 * ProfileDescription items. Two sequences are equal when the base element compares equal and their
 * items match one by one in order.
 */
using System;
using System.Diagnostics;

internal sealed class ProfileSequence : ElementBase, IEquatable<ProfileSequence>
{
#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ProfileDescription[] descriptions;

#endregion

#region Constructors

	public ProfileSequence(ProfileDescription[] descriptions) : this(descriptions, CurveKind.Unknown)
	{
	}

	public ProfileSequence(ProfileDescription[] descriptions, CurveKind kind) : base(IccTagType.ProfileSequenceIdentifier, kind)
	{
		// A null array throws ArgumentNullException, while an empty array is accepted.
		this.descriptions = descriptions ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898408995));
	}

#endregion

#region Methods

	/// <summary>
	/// Returns the stored array itself, so changes made through it alter this sequence's equality
	/// and hash.
	/// </summary>
	public ProfileDescription[] GetItems()
	{
		return this.descriptions;
	}

	public override bool Equals(ElementBase other)
	{
		var sequence = other as ProfileSequence;
		return sequence != null && this.Equals(sequence);
	}

	public bool Equals(ProfileSequence other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		// SequenceEqual compares item by item with the items' own equality, so arrays of different
		// length are unequal.
		return base.Equals((ElementBase)other) && this.GetItems().AsSpan().SequenceEqual(other.GetItems());
	}

	public override bool Equals(object obj)
	{
		var sequence = obj as ProfileSequence;
		return sequence != null && this.Equals(sequence);
	}

	public override int GetHashCode()
	{
		// Hashes the array contents in order, so equal sequences hash alike.
		var hash = new HashCode();
		hash.Add(this.GetTagType());
		foreach (var item in this.GetItems())
			hash.Add(item);
		return hash.ToHashCode();
	}

#endregion
}
