/*
 * Wraps a 32-bit int as a set of bits addressed from 0 (least significant) to 31. It also has a
 * tri-state mode, where bit index holds the value and bit 31 - index marks that a value is
 * present. Nullable indices 0 to 15 keep these two bits apart: index 3, for example, uses bit 3
 * for the value and bit 28 for its flag. Equality and hashing use the raw int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal struct BitSet32 : IEquatable<BitSet32>, IEnumerable<bool>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int integer;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public BitSet32()
	{
		integer = 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public BitSet32(int integer)
	{
		this.integer = integer;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private static int GetSignedBitIndex(int index)
	{
		return (31 - index);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetBit(int index, bool value)
	{
		if (value)
			integer |= (1 << index);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetBit(int index, bool? value)
	{
		if (value != null)
		{
			integer |= (1 << GetSignedBitIndex(index));
			SetBit(index, (bool)value);
		}
	}

	[IndexerName("huh")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public bool this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return (integer >> index & 1) != 0;
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		set
		{
			if (value)
			{
				integer |= (1 << index);
			}
			else
			{
				integer &= ~(1 << index);
			}
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool? GetNullableBit(int index)
	{
		if (this[GetSignedBitIndex(index)])
			return this[index];

		return null;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public BitSet32 SetNullableBit(int index, bool? value)
	{
		this[GetSignedBitIndex(index)] = (value != null);
		this[index] = value.GetValueOrDefault();

		return this;
	}

	public static BitSet32 Merge(int first, int second, int length)
	{
		var bits1 = new BitSet32(first);
		var bits2 = new BitSet32(second);
		for (int i = 0; i < length; i++)
		{
			int signedIndex = GetSignedBitIndex(i);

			if (!bits1[signedIndex] && bits2[signedIndex])
			{
				bits1.integer |= (1 << signedIndex);
				bits1[i] = bits2[i];
			}
		}

		return bits1;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override bool Equals(object obj)
	{
		if (obj is BitSet32 bit32)
			return Equals(bit32);

		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(BitSet32 other)
	{
		return integer.Equals(other.integer);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override int GetHashCode()
	{
		return integer;
	}

	/// <summary>
	/// Inserting at 24, then 16, then 8 works from the right, so earlier insertions don't shift
	/// later positions; the value 5 gives "00000000 00000000 00000000 00000101".
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override string ToString()
	{
		// Get its binary representation (32 digits)
		// Add 0s to the beginning to make sure they are 32 digits
		// Insert spaces in groups of 8
		return Convert.ToString(integer, 2).PadLeft(32, '0').Insert(24, " ").Insert(16, " ").Insert(8, " ");
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static implicit operator int(BitSet32 _)
	{
		return _.integer;
	}

	/// <summary>
	/// Enumeration is declared but throws, so foreach or LINQ over a BitSet32 fails at run time.
	/// </summary>
	IEnumerator<bool> IEnumerable<bool>.GetEnumerator()
	{
		throw new NotSupportedException("Just in case not to be used carelessly.");
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		throw new NotSupportedException("Just in case not to be used carelessly.");
	}
}
