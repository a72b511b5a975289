/*
 * Builds a compact lookup table that maps every code point 0..0x10FFFF to a uint value. Values
 * live in 32-entry data blocks. index1 has one entry per 2048 code points pointing into index2,
 * whose 64-entry blocks point into data, and lead surrogate code units get their own index-2 block
 * at 2048. SetValue and SetRange copy shared blocks on write and track per-block reference counts
 * in map, while blocks holding only initialValue share one null block. Build freezes the builder
 * by compacting, which reuses map as an old-to-new offset table, then packs index and data into
 * one array for CodePointTrie; setters throw afterwards.
 */
using System;

internal sealed class CodePointTrieBuilder
{
	/// <summary>
	/// initialValue fills every code point not set otherwise; errorValue is returned for code
	/// points outside 0..0x10FFFF and fills data entries 128..191.
	/// </summary>
	private readonly uint initialValue, errorValue;

	/// <summary>
	/// Code points at or above highStart all share one value; it stays 0x110000 until Compact
	/// lowers it to a multiple of 2048.
	/// </summary>
	private int highStart;

	/// <summary>
	/// dataCapacity is the allocated length of data, dataLength the used prefix, always a whole
	/// number of 32-entry blocks before compaction.
	/// </summary>
	private uint[] data;
	private int dataCapacity;

	/// <summary>
	/// 544 entries of 2048 code points each cover 0x110000; each entry is an offset into index2.
	/// </summary>
	private readonly int[] index1;

	private readonly int[] index2;
	/// <summary>
	/// Head of the free list of released data blocks; 0 means the list is empty.
	/// </summary>
	private int firstFreeBlock;

	private bool isFrozen;
	/// <summary>
	/// Before freezing, map[offset &gt;&gt; 5] is a data block's reference count, or the negated
	/// next free block for a released one; compaction reuses it as an old-to-new offset table.
	/// </summary>
	private readonly int[] map;
	private int dataNullOffset;
	private int dataLength;

	private int index2NullOffset;
	private int index2Length;

	public CodePointTrieBuilder(uint initialValue = 0, uint errorValue = 0)
	{
		this.initialValue = initialValue;
		this.errorValue = errorValue;
		highStart = 0x110000;

		index1 = new int[544];
		index2 = new int[35488];
		data = new uint[16384];
		dataCapacity = 16384;

		firstFreeBlock = 0;
		isFrozen = false;

		map = new int[34852];

		int i;

		// Data layout: 0..127 hold initialValue for the first 128 code points, 128..191 hold
		// errorValue, and 192..255 form the shared null block.
		for (i = 0; i < 128; i++)
			data[i] = initialValue;

		for (; i < 192; i++)
			data[i] = errorValue;

		for (i = 192; i < 256; i++)
			data[i] = initialValue;

		dataNullOffset = 192;
		dataLength = 256;

		i = 0;
		var k = 0;

		// index2[0..3] point linearly at the first four data blocks, each with count 1; the two
		// errorValue blocks get count 0 and the null block starts at 34845.
		for (; k < 128; k += 32)
		{
			index2[i] = k;
			map[i] = 1;

			i++;
		}

		for (; k < 192; k += 32)
		{
			map[i] = 0;
			i++;
		}

		map[i++] = 34845;
		k += 32;

		for (; k < 256; k += 32)
		{
			map[i] = 0;
			i++;
		}

		// Entries 4..2079, which include the 32 lead-surrogate entries at 2048, point at the null
		// block; 2080..2655 are set to -1; 2656..2719 form the null index-2 block.
		i = 4;
		for (; i < 2080; i++)
		{
			index2[i] = dataNullOffset;
		}
		for (i = 0; i < 576; i++)
		{
			index2[2080 + i] = -1;
		}
		for (i = 0; i < 64; i++)
		{
			index2[2656 + i] = dataNullOffset;
		}

		index2NullOffset = 2656;
		index2Length = 2720;

		// index1[0..31] point at consecutive 64-entry runs of index2, so the first 32 * 2048 =
		// 65536 code points are indexed linearly; all higher entries share the null index-2 block.
		i = 0;
		k = 0;
		for (; i < 32; i++)
		{
			index1[i] = k;
			k += 64;
		}

		for (; i < 544; i++)
		{
			index1[i] = 2656;
		}

		// Gives each 32-code-point block from 128 to 2047 a private copy, because even writing
		// initialValue goes through GetWritableDataBlock.
		for (i = 128; i < 2048; i += 32)
		{
			SetValue(i, initialValue);
		}
	}

	public uint Get(int c)
	{
		// Passing true routes 0xD800..0xDBFF through the lead-surrogate index block.
		return Get(c, true);
	}

	public void SetValue(int c, uint value)
	{
		if (c < 0 || c > 0x10ffff)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865271986));
		}
		if (isFrozen)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865271899));
		}
		// GetWritableDataBlock copies the block first if it is shared, so the write changes only
		// c; c & 31 is its slot.
		int block = GetWritableDataBlock(c, true);
		data[block + (c & (32 - 1))] = value;
	}

	/// <summary>
	/// Fills start..end inclusive. Without overwrite, only entries still equal to initialValue
	/// change, so writing initialValue would change nothing and the method returns early. Worked:
	/// start 40, end 100 gives limit 101; slots 8..31 of the block at 32 are filled and start moves
	/// to 64; the loop handles block 64..95; rest = 5 fills 96..100.
	/// </summary>
	public void SetRange(int start, int end, uint value, bool overwrite)
	{
		if ((start > 0x10ffff) || (end > 0x10ffff) || (start > end))
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865271986));
		}
		if (isFrozen)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865271899));
		}
		if (!overwrite && initialValue == value)
		{
			return;
		}
		int limit = end + 1;
		if ((start & (32 - 1)) != 0)
		{
			int block = GetWritableDataBlock(start, true);
			if (block < 0)
			{
				throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271907));
			}
			// Rounds start up to a multiple of 32; if the range ends inside this same block, only
			// the partial fill is done.
			int nextStart = (start + 31) & ~(32 - 1);
			if (nextStart <= limit)
			{
				FillBlock(block, start & (32 - 1), 32, value, initialValue, overwrite);
				start = nextStart;
			}
			else
			{
				FillBlock(block, start & (32 - 1), limit & (32 - 1), value, initialValue, overwrite);
				return;
			}
		}

		int rest = limit & (32 - 1);
		limit &= ~(32 - 1);
		// Whole blocks set to one value point at a shared repeat block instead of each getting a
		// copy. For initialValue this is the null block; otherwise it is allocated the first time
		// it is needed.
		int repeatBlock = (value == initialValue) ? dataNullOffset : -1;
		while (start < limit)
		{
			bool setRepeatBlock = false;
			// A null block already holds initialValue, so it is skipped.
			if (value == initialValue && IsInNullBlock(start, true))
			{
				start += 32;
				continue;
			}

			int block = GetIndex2Block(start, true);
			if (block < 0)
			{
				throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271935));
			}
			block += (start >> 5) & 63;
			int i2 = index2[block];
			// A private block is filled in place, except that with overwrite a block at offset
			// 2176 or beyond is swapped for the repeat block. A shared block is swapped when its
			// first value differs and either overwrite is set or it is the null block.
			if (IsWritableBlock(i2))
			{
				if (overwrite && (i2 >= 2176))
				{
					setRepeatBlock = true;
				}
				else
				{
					FillBlock(i2, 0, 32, value, initialValue, overwrite);
				}
			}
			else if (data[i2] != value && (overwrite || i2 == dataNullOffset))
			{
				setRepeatBlock = true;
			}
			if (setRepeatBlock)
			{
				if (repeatBlock >= 0)
				{
					SetIndex2Entry(block, repeatBlock);
				}
				else
				{
					// The first block that needs swapping becomes the repeat block: it gets a
					// private copy with all 32 entries set to value, and later blocks in the range
					// point to it.
					repeatBlock = GetWritableDataBlock(start, true);
					if (repeatBlock < 0)
					{
						throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271928));
					}
					WriteBlock(repeatBlock, value);
				}
			}

			start += 32;
		}
		if (rest > 0)
		{
			int block = GetWritableDataBlock(start, true);
			if (block < 0)
			{
				throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271907));
			}

			FillBlock(block, 0, rest, value, initialValue, overwrite);
		}
	}

	public CodePointTrie Build()
	{
		if (!isFrozen)
		{
			Compact();
		}

		// With no supplementary part the index is 2080 index2 entries plus 32 more, 2112 in all.
		// Otherwise it is the compacted index2, whose length already counts those slots. With
		// index1Length 2, index2Start is 2114, and 2112 + 2 + (index2Length - 2114) equals
		// index2Length.
		int length;
		if (highStart <= 65536)
		{
			length = 2112;
		}
		else
		{
			length = index2Length;
		}
		// Data follows the index in the same array, so every data offset is shifted by the index
		// length. Offsets are stored divided by 4, which the 4-aligned compacted layout permits.
		// The checks throw when shifted offsets or total length exceed the limits.
		int dataMove = length;
		if (length > 65535 || (dataMove + dataNullOffset) > 65535 || (dataMove + 2176) > 65535 || (dataMove + dataLength) > 262140)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865271834));
		}
		uint[] index = new uint[length + dataLength];
		int j = 0;
		int i;
		for (i = 0; i < 2080; ++i)
		{
			index[j++] = (uint)((index2[i] + dataMove) >> 2);
		}

		// These 32 entries are stored undivided: the first two point 128 past the data start, the
		// rest copy index2[4], index2[6] and so on, shifted.
		for (i = 0; i < 2; ++i)
		{
			index[j++] = (uint)(dataMove + 128);
		}

		for (; i < 32; ++i)
		{
			index[j++] = (uint)(dataMove + index2[i << 1]);
		}

		// Supplementary index1 entries, one per 2048 code points from 65536 up to highStart, are
		// copied unshifted, followed by the remaining shifted index2 entries.
		if (highStart > 65536)
		{
			int index1Length = (highStart - 65536) >> 11;
			int index2Start = 2112 + index1Length;
			for (i = 0; i < index1Length; ++i)
			{
				index[j++] = (uint)(index1[i + 32]);
			}

			for (i = 0; i < index2Length - index2Start; ++i)
			{
				index[j++] = (uint)((dataMove + index2[index2Start + i]) >> 2);
			}
		}

		for (i = 0; i < dataLength; ++i)
		{
			index[j++] = data[i];
		}
		return new CodePointTrie(index, highStart, errorValue);
	}

	private uint Get(int c, bool fromLeadSurrogate)
	{
		int i2;
		if (c < 0 || c > 0x10ffff)
		{
			return errorValue;
		}

		if (c >= highStart && !IsLeadSurrogate(c) | fromLeadSurrogate)
		{
			// After compaction, the value shared above highStart sits in the tail that Compact
			// appends, at dataLength - 4.
			return data[dataLength - 4];
		}
		if (IsLeadSurrogate(c) && fromLeadSurrogate)
		{
			i2 = 320 + (c >> 5);
		}
		else
		{
			i2 = index1[c >> 11] + ((c >> 5) & 63);
		}
		int block = index2[i2];
		return data[block + (c & (32 - 1))];
	}

	/// <summary>
	/// Returns a data block used only by c's index2 entry. A shared or null block is first copied
	/// into a newly allocated block, and the entry is repointed to it.
	/// </summary>
	private int GetWritableDataBlock(int c, bool forLeadSurrogate)
	{
		int block = GetIndex2Block(c, forLeadSurrogate);
		if (block < 0)
		{
			throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271935));
		}
		block += (c >> 5) & 63;
		int bl = index2[block];
		if (IsWritableBlock(bl))
		{
			return bl;
		}
		
		bl = AllocDataBlock(bl);
		if (bl < 0)
		{
			throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271848));
		}

		SetIndex2Entry(block, bl);
		return bl;
	}

	/// <summary>
	/// Returns c's index2 start, first giving its 2048-code-point range a private index-2 block if
	/// it still uses the null one. Lead surrogates map to 2048 plus (c &gt;&gt; 5) &amp; 63, which
	/// matches 320 + (c &gt;&gt; 5) in Get: 0xD800 &gt;&gt; 5 = 1728, and 320 + 1728 = 2048.
	/// </summary>
	private int GetIndex2Block(int c, bool forLeadSurrogate)
	{
		if (IsLeadSurrogate(c) && forLeadSurrogate)
		{
			return 2048;
		}
		else
		{
			int i1 = c >> 11;
			int index = index1[i1];
			if (index == index2NullOffset)
			{
				index = AllocIndex2Block();
				if (index < 0)
				{
					throw new IndexOutOfRangeException(ResourceStrings.GetString(-1865271935));
				}
				index1[i1] = index;
			}
			return index;
		}
	}

	private static bool IsLeadSurrogate(int c)
	{
		// Clearing the low 10 bits leaves 0xD800 exactly for 0xD800..0xDBFF.
		return (c & ~(1024 - 1)) == 0xd800;
	}

	private bool IsWritableBlock(int index)
	{
		// Writable means not the null block and referenced by exactly one index2 entry.
		return index != dataNullOffset && map[index >> 5] == 1;
	}

	private bool IsInNullBlock(int c, bool forLeadSurrogate)
	{
		int i2;
		if (IsLeadSurrogate(c) && forLeadSurrogate)
		{
			i2 = 320 + (c >> 5);
		}
		else
		{
			int i1 = c >> 11;
			i2 = index1[i1] + ((c >> 5) & 63);
		}
		return index2[i2] == dataNullOffset;
	}

	private void SetIndex2Entry(int block, int newBlock)
	{
		// Incrementing before decrementing keeps a same-block reassignment from dropping the count
		// to zero; an old block left unreferenced goes to the free list.
		map[newBlock >> 5]++;

		int oldBlock = index2[block];
		if (--map[oldBlock >> 5] == 0)
		{
			ReleaseDataBlock(oldBlock);
		}

		index2[block] = newBlock;
	}

	private void ReleaseDataBlock(int value)
	{
		// Pushes the block onto the free list, storing the previous head negated in its map slot.
		map[value >> 5] = -firstFreeBlock;
		firstFreeBlock = value;
	}

	/// <summary>
	/// Takes the head of the free list or appends a block, growing data to 131072 and then 1115264
	/// entries before throwing. It copies the 32 entries of block into the new one; the count
	/// starts at 0 and the caller's SetIndex2Entry raises it to 1.
	/// </summary>
	private int AllocDataBlock(int block)
	{
		int newBlock;
		if (firstFreeBlock != 0)
		{
			newBlock = firstFreeBlock;
			firstFreeBlock = -map[newBlock >> 5];
		}
		else
		{
			newBlock = this.dataLength;
			int newTop = newBlock + 32;
			if (newTop > dataCapacity)
			{
				int capacity;
				if (dataCapacity < 131072)
				{
					capacity = 131072;
				}
				else if (dataCapacity < 1115264)
				{
					capacity = 1115264;
				}
				else
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1865257258));
				}
				uint[] temp = new uint[capacity];
				System.Array.Copy(data, 0, temp, 0, dataLength);
				data = temp;
				dataCapacity = capacity;
			}
			this.dataLength = newTop;
		}
		System.Array.Copy(data, block, data, newBlock, 32);
		map[newBlock >> 5] = 0;
		return newBlock;
	}

	/// <summary>
	/// Appends a copy of the null index-2 block; index2 is never resized, so going past its fixed
	/// length throws.
	/// </summary>
	private int AllocIndex2Block()
	{
		int block = index2Length;
		int newTop = block + 64;
		if (newTop > index2.Length)
		{
			throw new InvalidOperationException(ResourceStrings.GetString(-1865271863));
		}

		index2Length = newTop;
		System.Array.Copy(index2, index2NullOffset, index2, block, 64);
		return block;
	}

	/// <summary>
	/// Finds an earlier 64-entry run equal to the one at overlap, trying every offset up to start -
	/// 64; -1 if none.
	/// </summary>
	private int FindSameIndex2Block(int start, int overlap)
	{
		start -= 64;
		for (int x = 0; x <= start; ++x)
		{
			if (BlocksEqual(index2, x, overlap, 64))
			{
				return x;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same search over data, but only at 4-aligned offsets because Build stores data offsets
	/// divided by 4.
	/// </summary>
	private int FindSameDataBlock(int start, int overlap, int blockLength)
	{
		start -= blockLength;
		for (int x = 0; x <= start; x += 4)
		{
			if (BlocksEqual(data, x, overlap, blockLength))
			{
				return x;
			}
		}
		return -1;
	}

	/// <summary>
	/// Scans down from 0x10FFFF and returns one past the highest code point whose value is not v,
	/// or 0 if every value is v. A 2048-code-point range or 32-entry block is skipped when it
	/// repeats the one just checked or, for v equal to initialValue, is a null block. A null block
	/// ends the scan when v differs from initialValue.
	/// </summary>
	private int FindHighStart(uint v)
	{
		int h, i, n, l = 544;
		uint[] d = data;

		if (v == initialValue)
		{
			h = index2NullOffset;
			i = dataNullOffset;
		}
		else
		{
			h = -1;
			i = -1;
		}

		n = 1114112;
		while (n > 0)
		{
			int j = index1[--l];
			if (j == h)
			{
				n -= 0x0800;
			}
			else
			{
				h = j;
				if (j == index2NullOffset)
				{
					if (v != initialValue)
					{
						return n;
					}
					n -= 0x0800;
				}
				else
				{
					for (int k = 64; k > 0;)
					{
						int a = index2[(j + (--k))];
						if (a == i)
						{
							n -= 0x20;
						}
						else
						{
							i = a;
							if (a == dataNullOffset)
							{
								if (v != initialValue)
								{
									return n;
								}
								n -= 0x20;
							}
							else
							{
								for (int m = 32; m > 0;)
								{
									if (d[(a + (--m))] != v)
									{
										return n;
									}
									--n;
								}
							}
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Fills slots start..count-1 of the block, since count is an end slot; without overwrite, only
	/// entries equal to initialValue change.
	/// </summary>
	private void FillBlock(int block, int start, int count, uint v, uint initialValue, bool overwrite)
	{
		int limit = block + count;
		block += start;
		if (overwrite)
		{
			while (block < limit)
			{
				data[block++] = v;
			}
		}
		else
		{
			while (block < limit)
			{
				if (data[block] == initialValue)
				{
					data[block] = v;
				}

				++block;
			}
		}
	}

	private void WriteBlock(int block, uint v)
	{
		int limit = block + 32;
		while (block < limit)
		{
			data[block++] = v;
		}
	}

	private void Compact()
	{
		// The value at 0x10FFFF becomes the value for everything from highStart up. Example: if
		// the last differing code point is 0x1F600, FindHighStart returns 0x1F601 and rounding
		// gives highStart 0x1F800.
		uint allValue = Get(0x10ffff);
		int lastSpecialStart = FindHighStart(allValue);
		lastSpecialStart = (lastSpecialStart + 0x7ff) & ~0x7ff;

		if (lastSpecialStart == 0x110000)
		{
			// No uniform tail exists, so the tail value becomes errorValue and highStart stays
			// 0x110000.
			allValue = errorValue;
		}
		highStart = lastSpecialStart;
		if (lastSpecialStart < 0x110000)
		{
			// Resets everything above highStart, and never below 65536, to initialValue so it
			// collapses into the null block. This must run before isFrozen is set, or SetRange
			// would throw.
			int specialStart = highStart <= 65536 ? 65536 : highStart;
			SetRange(specialStart, 0x10ffff, initialValue, true);
		}

		CompactData();

		if (highStart > 65536)
		{
			CompactIndex2();
		}

		// Appends the tail value and pads to a multiple of 4, which leaves the tail value at
		// dataLength - 4.
		data[dataLength++] = allValue;
		while ((dataLength & 3) != 0)
		{
			data[dataLength++] = initialValue;
		}

		isFrozen = true;
	}

	private void CompactData()
	{
		// The first 192 entries stay in place. Later blocks move down in 64-entry units below
		// offset 2176 and 32-entry units after it, and map[old >> 5] records each new offset.
		int start, newStart = 192;
		for (start = 0; start < newStart; start += 32)
		{
			map[start >> 5] = start;
		}

		int blockLength = 64, step = blockLength >> 5;
		start = newStart;
		while (start < dataLength)
		{
			if (start == 2176)
			{
				blockLength = 32;
				step = 1;
			}

			// Free or unreferenced blocks, with a count of 0 or below, are dropped.
			if (map[start >> 5] <= 0)
			{
				start += blockLength;
				continue;
			}

			int i2 = FindSameDataBlock(newStart, start, blockLength);
			if (i2 >= 0)
			{
				for (int j = step, i = start >> 5; j > 0; --j)
				{
					map[i++] = i2;
					i2 += 32;
				}
				start += blockLength;
				continue;
			}

			// With no equal block, this block may still overlap the tail of the compacted data by
			// jj entries, a multiple of 4, and only the remainder is copied. With jj = 8 and a
			// 32-entry block, the block maps to newStart - 8 and 24 entries are appended.
			int jj = blockLength - 4;
			while (jj > 0 && !BlocksEqual(data, newStart - jj, start, jj))
			{
				jj -= 4;
			}
			if (jj > 0 || newStart < start)
			{
				int overlap2 = newStart - jj;
				for (int j = step, i = start >> 5; j > 0; --j)
				{
					map[i++] = overlap2;
					overlap2 += 32;
				}
				start += jj;
				for (int r = blockLength - jj; r > 0; --r)
				{
					data[newStart++] = data[start++];
				}
			}
			else
			{
				// Already contiguous with no overlap, so the block keeps its offset.
				for (int j = step, i = start >> 5; j > 0; --j)
				{
					map[i++] = start;
					start += 32;
				}
				newStart = start;
			}
		}

		// Rewrites every index2 entry through map, skipping the 576 entries from 2080.
		for (start = 0; start < index2Length; start++)
		{
			if (start == 2080)
			{
				start = start + 576;
			}
			index2[start] = (map[index2[start] >> 5]);
		}

		dataNullOffset = (map[dataNullOffset >> 5]);

		while ((newStart & 3) != 0)
		{
			data[newStart++] = initialValue;
		}
		dataLength = newStart;
	}

	/// <summary>
	/// Keeps the first 2080 entries and reserves 32 slots plus one per supplementary index1 entry.
	/// Example: highStart 0x20000 adds (0x20000 - 65536) &gt;&gt; 11 = 32, so newStart begins at
	/// 2144. Each 64-entry block from 2656 on reuses an equal run, overlaps the compacted tail, or
	/// stays put.
	/// </summary>
	private void CompactIndex2()
	{
		int start, newStart = 2080;

		for (start = 0; start < newStart; start += 64)
		{
			map[start >> 6] = start;
		}

		newStart += 32 + ((highStart - 65536) >> 11);

		start = 2656;
		while (start < index2Length)
		{
			int overlap;
			if ((overlap = FindSameIndex2Block(newStart, start)) >= 0)
			{
				map[start >> 6] = overlap;
				start += 64;
			}
			else
			{
				int len = 64 - 1;
				for (; len > 0 && !BlocksEqual(index2, newStart - len, start, len); --len)
				{
				}

				if (len > 0 || newStart < start)
				{
					map[start >> 6] = newStart - len;
					start += len;
					for (int r = 64 - len; r > 0; --r)
					{
						index2[newStart++] = index2[start++];
					}
				}
				else
				{
					map[start >> 6] = start;
					start += 64;
					newStart = start;
				}
			}
		}

		// Repoints all 544 index1 entries and the null index-2 offset to the moved blocks.
		for (int r = 0; r < 544; ++r)
		{
			index1[r] = map[(index1[r] >> 6)];
		}

		index2NullOffset = map[(index2NullOffset >> 6)];

		// Pads to a multiple of 4 with a fixed filler value.
		while ((newStart & 3) != 0)
		{
			index2[newStart++] = 262140;
		}

		index2Length = newStart;
	}

	/// <summary>
	/// Compares blockLength entries at start and at overlap; the two ranges may overlap each other.
	/// </summary>
	private static bool BlocksEqual(uint[] a, int start, int overlap, int blockLength)
	{
		for (int count = 0; count < blockLength; ++count)
		{
			if (a[start + count] != a[overlap + count])
			{
				return false;
			}
		}
		return true;
	}

	private static bool BlocksEqual(int[] a, int start, int overlap, int blockLength)
	{
		for (int count = 0; count < blockLength; ++count)
		{
			if (a[start + count] != a[overlap + count])
			{
				return false;
			}
		}
		return true;
	}
}
