/*
 * Manages 64-byte small sectors that live inside a chain of larger sectors of a parent stream. The
 * next-index links between small sectors are kept in table chunks, and each chunk is stored in a
 * parent sector whose number is kept as the chunk's tag. In the links, -2 ends a chain and -1
 * marks an unassigned entry. FlushSectors writes the chunks back to their parent sectors.
 */
using System;
using System.Collections.Generic;

internal sealed class SectorChainAllocator : RootStorage
{
	private DocumentStream2 stream;

	private SectorChain chain;

	private List<ChunkedIntArray> chunks;

	private PageContext pageContext;

	private DefaultMessage message;

	public SectorChainAllocator(DocumentStream2 oldStream, DefaultMessage newBatchStream, List<ChunkedIntArray> bitmask, PageContext list)
	{
		this.stream = oldStream;
		this.chunks = bitmask;
		this.pageContext = list;
		this.message = newBatchStream;
		// The container chain starts at the sector given by the message.
		this.chain = new SectorChain(this.stream, newBatchStream.batz());
	}

	public override Block GetSectorAt(int offset)
	{
		// Worked case: offset 10 with 512-byte parent sectors gives byte 640, so one parent sector
		// is skipped and the slice starts 128 bytes into the second.
		int byteOffset = offset * 64;
		int sectorIndex = byteOffset / this.stream.nab();
		int offsetInSector = byteOffset % this.stream.nab();
		SectorChain.ChainEnumerator enumerator = this.chain.GetChainEnumerator() as SectorChain.ChainEnumerator;
		for (int i = 0; i < sectorIndex; i++)
		{
			enumerator.ReadNext();
		}
		Block block = enumerator.ReadNext();
		if (block == null)
		{
			throw new IndexOutOfRangeException(string.Concat(StringTable.GetLabel(-535708169), sectorIndex.ToString(), StringTable.GetLabel(-535708392)));
		}
		// Moves the block's start forward by the in-sector offset and derives a 64-byte view from
		// it.
		block.agur(block.aguq() + offsetInSector);
		Block result = block.agux();
		result.agut(64);
		return result;
	}

	public override Block GetOrAllocate(int poz)
	{
		int newSector;
		int next;
		bool isEmpty = false;
		// A start sector of -2 means the container chain has no sectors yet.
		if (this.chain.GetStartSector() == -2)
		{
			isEmpty = true;
		}
		if (!isEmpty)
		{
			try
			{
				// An IndexOutOfRangeException means the chain is too short, so the code falls
				// through and grows it.
				return this.GetSectorAt(poz);
			}
			catch (IndexOutOfRangeException)
			{
			}
		}
		newSector = this.stream.AllocateIndex();
		this.stream.GetOrAllocate(newSector);
		if (isEmpty)
		{
			// The first parent sector becomes the chain start, recorded in the message and in a
			// new chain.
			this.stream.mzn().beoj().baty(newSector);
			this.chain = new SectorChain(this.stream, newSector);
		}
		else
		{
			ChainTracker tracker = this.stream.CreateChainWalker();
			int last = this.chain.GetStartSector();
			while (true)
			{
				tracker.pec(last);
				next = this.stream.GetNextIndex(last);
				if (next == -2)
				{
					break;
				}
				last = next;
			}
			this.stream.SetNextIndex(last, newSector);
		}
		// The new sector ends the chain. The recursive call then retries; each pass adds one
		// parent sector until poz is covered. For example, poz 20 with 512-byte sectors and one
		// existing sector appends two sectors.
		this.stream.SetNextIndex(newSector, -2);
		return this.GetOrAllocate(poz);
	}

	public override SectorEntry GetEntry(int offset)
	{
		return ChunkedIntArray.FindBlockEntry(offset, this.pageContext, this.chunks);
	}

	public override int GetNextIndex(int pointer)
	{
		SectorEntry entry = this.GetEntry(pointer);
		// Finds the table chunk and slot for pointer, then reads the link stored there.
		return entry.bslg().GetEntry(entry.bslf());
	}

	public override void SetNextIndex(int pointer, int value)
	{
		SectorEntry entry = this.GetEntry(pointer);
		entry.bslg().SetEntry(entry.bslf(), value);
	}

	public override int AllocateIndex()
	{
		int next;
		int entriesPerChunk = this.stream.nac().cgzv();
		int baseIndex = 0;
		int chunkIndex = 0;
		// Worked case: with 128 entries per chunk, a full chunk 0 and entry 5 free in chunk 1, the
		// result is 133.
		while (chunkIndex < this.chunks.Count)
		{
			ChunkedIntArray item = this.chunks[chunkIndex];
			if (item.HasUnassigned())
			{
				int entryIndex = 0;
				while (entryIndex < entriesPerChunk)
				{
					if (item.GetEntry(entryIndex) != -1)
					{
						entryIndex++;
					}
					else
					{
						// The found entry is left as -1, so until the caller writes it with
						// SetNextIndex, another call returns the same index.
						return baseIndex + entryIndex;
					}
				}
			}
			baseIndex += entriesPerChunk;
			chunkIndex++;
		}
		ChunkedIntArray chunk = ChunkedIntArray.CreateTerminated(this.stream.nac(), false);
		int sector = this.stream.AllocateIndex();
		chunk.SetTag(sector);
		// With no table sectors yet, the new sector starts the table chain and the count becomes
		// 1. Otherwise the sector is linked after the last one and the count goes up by one.
		if (this.pageContext.rdt() == 0)
		{
			this.pageContext.rds(sector);
			this.pageContext.rdw(1);
		}
		else
		{
			ChainTracker tracker = this.stream.CreateChainWalker();
			int last = this.pageContext.rdr();
			while (true)
			{
				tracker.pec(last);
				next = this.stream.GetNextIndex(last);
				if (next == -2)
				{
					break;
				}
				last = next;
			}
			this.stream.SetNextIndex(last, sector);
			this.pageContext.rdw(this.pageContext.rdt() + 1);
		}
		this.stream.SetNextIndex(sector, -2);
		this.chunks.Add(chunk);
		// The new chunk's first index: the number of existing chunks times the entries per chunk.
		return baseIndex;
	}

	public override ChainTracker CreateChainWalker()
	{
		return new ChainTracker(this.message.__nd7d57639a29264d22e2aadb4(), this);
	}

	public override int GetSectorSize()
	{
		return 64;
	}

	public void FlushSectors()
	{
		foreach (ChunkedIntArray chunk in this.chunks)
		{
			// Each chunk goes to the parent sector named by its tag.
			Block block = this.stream.GetSectorAt(chunk.GetTag());
			SectorWriter.avba(chunk, block);
		}
	}
}
