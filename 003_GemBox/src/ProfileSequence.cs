/*
 * Holds an ordered array of ComparisonKey steps for a color space tag and rejects a null array at
 * construction. Two sequences are equal when the base agrees and the arrays match element by
 * element in order. The hash adds zym() and then each step, so order matters.
 */
using System;
using System.Diagnostics;

internal sealed class ProfileSequence : ColorSpaceBase, IEquatable<ProfileSequence>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ComparisonKey[] steps;

	public ProfileSequence(ComparisonKey[] profileDescriptions)
		: this(profileDescriptions, ColorProfileKind.Unknown)
	{
	}

	public ProfileSequence(ComparisonKey[] profileDescriptions, ColorProfileKind defaultErrorIdentifier)
		: base(ArrayKind.ProfileSequenceIdentifier, defaultErrorIdentifier)
	{
		steps = profileDescriptions ?? throw new ArgumentNullException(StringTable.GetLabel(-535575855));
	}

	public ComparisonKey[] GetSteps()
	{
		// The stored array itself is returned, so changes made through it alter this object's
		// equality and hash.
		return steps;
	}

	public override bool Equals(ColorSpaceBase other)
	{
		return other is ProfileSequence tagData && Equals(tagData);
	}

	public bool Equals(ProfileSequence other)
	{
		if (other == null)
		{
			return false;
		}

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		return base.Equals(other) && GetSteps().AsSpan().SequenceEqual((ReadOnlySpan<ComparisonKey>)other.GetSteps());
	}

	public override bool Equals(object other)
	{
		return other is ProfileSequence tagData && Equals(tagData);
	}

	public override int GetHashCode()
	{
		var hash = new HashCode();
		hash.Add(zym());
		foreach (var step in GetSteps())
			hash.Add(step);
		return hash.ToHashCode();
	}
}
