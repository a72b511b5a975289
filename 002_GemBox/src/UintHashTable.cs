/*
 * Direct-mapped table of uint hashes with one value per slot and no collision handling.
 * Allocate(n) creates 2^n slots and sets shift to 32 - n. Insert overwrites whatever is in the
 * slot Hash picks, and Find returns that slot only when it holds exactly the given hash, otherwise
 * -1. Allocate must run before any other call.
 */
using System.Runtime.CompilerServices;

internal sealed class UintHashTable
{
	private uint[] table;

	private int shift;

	private int bits;

	public UintHashTable()
	{
	}

	public uint[] GetTable()
	{
		return this.table;
	}

	private void SetTable(uint[] value)
	{
		this.table = value;
	}

	public int GetShift()
	{
		return this.shift;
	}

	private void SetShift(int value)
	{
		this.shift = value;
	}

	public int GetBits()
	{
		return this.bits;
	}

	private void SetBits(int value)
	{
		this.bits = value;
	}

	public void Allocate(int powerOf2BucketsCount)
	{
		// Example: n = 10 gives 1024 slots, bits 10 and shift 22.
		int bucketCount = 1 << (powerOf2BucketsCount & 31);
		this.SetTable(new uint[bucketCount]);
		this.SetBits(powerOf2BucketsCount);
		this.SetShift(32 - powerOf2BucketsCount);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Insert(uint itemHash)
	{
		int slot = UintHashTable.Hash(itemHash, this.GetShift());
		this.GetTable()[slot] = itemHash;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public uint GetAt(int index)
	{
		return this.GetTable()[index];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int Find(uint hash)
	{
		int slot = UintHashTable.Hash(hash, this.GetShift());
		if (this.GetTable()[slot] != hash)
		{
			return -1;
		}
		return slot;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int ComputeIndex(uint itemHash)
	{
		return UintHashTable.Hash(itemHash, this.GetShift());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetAt(uint index, uint hash)
	{
		this.GetTable()[(int)index] = hash;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int Hash(uint hash, int rightShiftingCount)
	{
		// The product wraps modulo 2^32 and the shift keeps its top bits. With shift 22 the result
		// is the high 10 bits, a value from 0 to 1023.
		return (int)((hash * 506832829u) >> (rightShiftingCount & 31));
	}
}
