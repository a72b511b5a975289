/*
 * Stores one sector's worth of 32-bit integers and can split an integer array into such sectors.
 * The sectors can be independent or chained, with the next index kept in the last word. A sector
 * built from a SectorPosition keeps its values in entries. Each entry starts at -1, and
 * hasUnassigned tracks whether any -1 is left. The values are read as little-endian Int32 from a
 * BinaryReader or a Block, and ToBytes writes them back in the same order for Write, WriteTo and
 * CopyToBuffer. The parameterless constructor instead sets up 128 ByteSegment2 slots over a shared
 * padding buffer filled with 0xFF. Static helpers count sectors with ceiling division and map a
 * flat index to a sector and slot.
 */
using System;
namespace GemBox.Spreadsheet.Pdf;

internal sealed class ChunkedIntArray : hy
{
	/// <summary>
	/// Chunk size for SplitBlocks and CountBlocks, and the number of byte segments.
	/// </summary>
	private const int BlockSize = 128;

	/// <summary>
	/// Chunk size for SplitLinked, which leaves one word free for the link. It is also the slot
	/// index that SetNextBlock(int) writes to.
	/// </summary>
	private const int BlockMask = 127;

	/// <summary>
	/// 127 four-byte words. The padding buffer adds 4 to reach 512 bytes, enough for all 128 slots.
	/// </summary>
	private const int BlockByteSize = 508;

	private const byte FillValue = byte.MaxValue;

	private readonly ByteSegment2[] blocks;

	private readonly byte[] paddingBytes;

	private readonly int[] entries;

	/// <summary>
	/// True while any entry equals -1. SetEntry and UpdateHasUnassigned keep it current.
	/// </summary>
	private bool hasUnassigned;

	/// <summary>
	/// Reads as -1 until SetTag is called.
	/// </summary>
	private int tag = -1;

	protected ChunkedIntArray()
	{
		paddingBytes = new byte[BlockByteSize + 4];
		for (int i = 0; i < paddingBytes.Length; i++)
		{
			paddingBytes[i] = FillValue;
		}
		blocks = new ByteSegment2[BlockSize];
		// Slot j starts at byte 4 * j, so slots run from offset 0 to offset 508.
		int offset = 0;
		for (int j = 0; j < BlockSize; j++)
		{
			blocks[j] = new ByteSegment2(offset);
			offset += 4;
		}
	}

	protected ChunkedIntArray(SectorPosition position)
		: base(position)
	{
		int count = position.GetWordIndex();
		entries = new int[count];
		// Every entry starts as -1, so a new sector always reports unassigned entries.
		hasUnassigned = true;
		for (int i = 0; i < entries.Length; i++)
		{
			entries[i] = -1;
		}
	}

	protected ChunkedIntArray(SectorPosition position, int[] values, int start, int end)
		: this(position)
	{
		// Copies values[start..end) to entries starting at index 0. Slots past end - start keep
		// -1.
		for (int i = start; i < end; i++)
		{
			entries[i - start] = values[i];
		}
		// Rescans only when the range filled every slot. A partial fill still has -1 padding, so
		// the flag rightly stays true.
		if (end - start == entries.Length)
		{
			UpdateHasUnassigned();
		}
	}

	private ChunkedIntArray(int[] values, int start, int end)
		: this()
	{
		for (int i = start; i < end; i++)
		{
			blocks[i - start].Store(values[i], paddingBytes);
		}
	}

	private void UpdateHasUnassigned()
	{
		bool flag = false;
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i] == -1)
			{
				flag = true;
				break;
			}
		}
		hasUnassigned = flag;
	}

	public static ChunkedIntArray ReadFrom(SectorPosition position, System.IO.BinaryReader reader)
	{
		ChunkedIntArray result = new ChunkedIntArray(position);
		byte[] array = new byte[4];
		// Each entry consumes four bytes, decoded as a little-endian Int32.
		for (int i = 0; i < result.entries.Length; i++)
		{
			reader.Read(array, 0, array.Length);
			result.entries[i] = LittleEndianHelper.ReadInt32(array);
		}
		result.UpdateHasUnassigned();
		return result;
	}

	public static ChunkedIntArray ReadFrom(SectorPosition position, Block block)
	{
		ChunkedIntArray result = new ChunkedIntArray(position);
		byte[] array = new byte[4];
		for (int i = 0; i < result.entries.Length; i++)
		{
			block.agvd(array);
			result.entries[i] = LittleEndianHelper.ReadInt32(array);
		}
		result.UpdateHasUnassigned();
		return result;
	}

	public static ChunkedIntArray CreateTerminated(SectorPosition position, bool terminated)
	{
		ChunkedIntArray result = new ChunkedIntArray(position);
		if (terminated)
		{
			// -2 in the last word marks the end of a chain.
			result.SetNextBlock(position, -2);
		}
		return result;
	}

	public static ChunkedIntArray[] SplitBlocks(SectorPosition position, int[] values)
	{
		ChunkedIntArray[] array = new ChunkedIntArray[CountBlocks(values.Length)];
		int i = 0;
		int remaining = values.Length;
		// For 300 values this makes (300 + 127) / 128 = 3 sectors, over [0,128), [128,256) and
		// [256,300). The last range ends at values.Length once remaining is 128 or less.
		for (int j = 0; j < values.Length; j += BlockSize)
		{
			array[i++] = new ChunkedIntArray(position, values, j, (remaining <= BlockSize) ? values.Length : (j + BlockSize));
			remaining -= BlockSize;
		}
		return array;
	}

	public static ChunkedIntArray[] SplitLinked(SectorPosition position, int[] values, int firstIndex)
	{
		// Uses 127 values per sector. For 300 values that gives 3 sectors over [0,127), [127,254)
		// and [254,300).
		int count = CountRowBlocks(values.Length);
		ChunkedIntArray[] array = new ChunkedIntArray[count];
		int i = 0;
		int remaining = values.Length;
		// An empty input returns an empty array, and no links are written.
		if (count != 0)
		{
			for (int j = 0; j < values.Length; j += BlockMask)
			{
				array[i++] = new ChunkedIntArray(position, values, j, (remaining <= BlockMask) ? values.Length : (j + BlockMask));
				remaining -= BlockMask;
			}
			i = 0;
			// Sector i points to firstIndex + i + 1, and the last sector gets -2. With firstIndex
			// 10 and three sectors, the links are 11, 12 and -2.
			for (; i < array.Length - 1; i++)
			{
				array[i].SetNextBlock(position, firstIndex + i + 1);
			}
			array[i].SetNextBlock(position, -2);
		}
		return array;
	}

	public static int CountBlocks(int count)
	{
		// Ceiling division: 0 gives 0, 128 gives 1 and 129 gives 2.
		return (count + BlockSize - 1) / BlockSize;
	}

	public static int CountBlocks(SectorPosition position, int count)
	{
		int size = position.GetWordIndex();
		return (count + size - 1) / size;
	}

	public static int CountRowBlocks(int count)
	{
		return (count + BlockMask - 1) / BlockMask;
	}

	public static int CountRowBlocks(SectorPosition position, int count)
	{
		int size = position.GetLastWordIndex();
		return (count + size - 1) / size;
	}

	public static long ComputeByteOffset(SectorPosition position, int index)
	{
		// With word index W and offset S, index 0 maps to S and index 1 maps to (1 + W) * S. One S
		// unit always comes before block 0.
		return (1L + index * position.GetWordIndex()) * position.GetOffset();
	}

	public static long ComputeByteOffset(PageContext context)
	{
		return ComputeByteOffset(context.rej(), context.rdx());
	}

	public static SectorEntry LocateEntry(int index, PageContext context, System.Collections.Generic.List<ChunkedIntArray> arrays)
	{
		SectorPosition position = context.rej();
		// The block is index / W and the slot is index % W. With W = 128, index 300 gives block 2,
		// slot 44. FindBlockEntry below does the same computation.
		int blockIndex = (int)System.Math.Floor((double)index / (double)position.GetWordIndex());
		return new SectorEntry(index % position.GetWordIndex(), arrays[blockIndex]);
	}

	public static SectorEntry FindBlockEntry(int index, PageContext context, System.Collections.Generic.List<ChunkedIntArray> arrays)
	{
		SectorPosition position = context.rej();
		int blockIndex = (int)System.Math.Floor((double)index / (double)position.GetWordIndex());
		return new SectorEntry(index % position.GetWordIndex(), arrays[blockIndex]);
	}

	public static int GetBlockSize()
	{
		return BlockSize;
	}

	public static int GetBlockMask()
	{
		return BlockMask;
	}

	public static int GetBlockByteSize()
	{
		return BlockByteSize;
	}

	private void SetNextBlock(int value)
	{
		// Writes into slot 127 of the byte-segment layout, not into entries.
		blocks[BlockMask].Store(value, paddingBytes);
	}

	private void SetNextBlock(SectorPosition position, int value)
	{
		// The link goes into the word at the position's last word index, which SplitLinked kept
		// free.
		int index = position.GetLastWordIndex();
		entries[index] = value;
	}

	public bool HasUnassigned()
	{
		return hasUnassigned;
	}

	public int GetEntry(int index)
	{
		// Indexes at or past the end throw with a descriptive message. A negative index fails on
		// the array access itself.
		if (index >= entries.Length)
		{
			throw new IndexOutOfRangeException(StringTable.GetLabel(-535708063) + index + StringTable.GetLabel(-535707249) + entries.Length + StringTable.GetLabel(-535707232));
		}
		return entries[index];
	}

	public void SetEntry(int index, int value)
	{
		int previous = entries[index];
		entries[index] = value;
		// Storing -1 sets the flag at once. Replacing a -1 may have removed the last one, so the
		// array is rescanned. Any other change leaves the flag as it is.
		if (value == -1)
		{
			hasUnassigned = true;
		}
		else if (previous == -1)
		{
			UpdateHasUnassigned();
		}
	}

	public int GetTag()
	{
		return tag;
	}

	public void SetTag(int value)
	{
		tag = value;
	}

	public void WriteTo(Block block)
	{
		block.agvh(ToBytes());
	}

	public override void Write(System.IO.Stream stream)
	{
		byte[] array = ToBytes();
		stream.Write(array, 0, array.Length);
	}

	public void CopyToBuffer(byte[] buffer)
	{
		byte[] array = ToBytes();
		// The buffer must be at least as long as ToBytes' result.
		for (int i = 0; i < array.Length; i++)
		{
			buffer[i] = array[i];
		}
	}

	private byte[] ToBytes()
	{
		// The array length comes from oir.GetOffset(). Entries are then written in order, four
		// little-endian bytes each, starting at byte 0.
		byte[] array = new byte[oir.GetOffset()];
		int offset = 0;
		for (int i = 0; i < entries.Length; i++)
		{
			LittleEndianHelper.WriteInt32(array, offset, entries[i]);
			offset += 4;
		}
		return array;
	}
}
