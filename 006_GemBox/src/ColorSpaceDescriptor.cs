/*
 * Immutable value key pairing a color-space kind with two unsigned counts. Equality compares all
 * three fields and the hash combines the same three, so equal descriptors hash alike and the
 * struct can key a dictionary; the operators defer to Equals.
 */
using System;
using System.Diagnostics;

internal readonly struct ColorSpaceDescriptor : IEquatable<ColorSpaceDescriptor>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FixedDataKind colorSpace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint firstCount;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint secondCount;

	public ColorSpaceDescriptor(FixedDataKind colorSpace, uint firstCount, uint secondCount)
	{
		this.colorSpace = colorSpace;
		this.firstCount = firstCount;
		this.secondCount = secondCount;
	}

	public FixedDataKind ColorSpace()
	{
		return colorSpace;
	}

	public uint FirstCount()
	{
		return firstCount;
	}

	public uint SecondCount()
	{
		return secondCount;
	}

	public static bool operator ==(ColorSpaceDescriptor left, ColorSpaceDescriptor right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(ColorSpaceDescriptor left, ColorSpaceDescriptor right)
	{
		return !left.Equals(right);
	}

	public override bool Equals(object obj)
	{
		// Any other type, and null, is unequal.
		if (obj is ColorSpaceDescriptor)
		{
			ColorSpaceDescriptor other = (ColorSpaceDescriptor)obj;
			return Equals(other);
		}
		return false;
	}

	public bool Equals(ColorSpaceDescriptor other)
	{
		if (ColorSpace().Equals(other.ColorSpace()) && FirstCount().Equals(other.FirstCount()))
		{
			return SecondCount().Equals(other.SecondCount());
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashCombiner.Of(ColorSpace(), FirstCount(), SecondCount());
	}

	public override string ToString()
	{
		// Text is the kind and then each count, separated and closed by fixed resource strings.
		return $"{ColorSpace()}{ResourceStrings.GetString(-1865157616)}{FirstCount()}{ResourceStrings.GetString(-1865157617)}{SecondCount()}{ResourceStrings.GetString(-1865221033)}";
	}
}
