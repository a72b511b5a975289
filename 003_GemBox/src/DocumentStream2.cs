/*
 * Reads and writes a sector-based compound file held in a StreamSource3. LoadTables uses the
 * header's block size and table locations to load BAT blocks (listed in the header and in a linked
 * list of XBAT blocks, kept in miniFatChains), the property table and the small-block store.
 * Sector n lives at byte (n + 1) × block size, so sector -1 is the header at byte 0. GetNextSector
 * and SetNextSector read or edit chain entries, and AllocateSector finds or creates free slots.
 * SyncWithDataSource writes everything back before CommitChanges or CommitTo return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal sealed partial class DocumentStream2 : RootStorage, IIndexedCollection, ICloseable
{
	private static LoggerBase logger = ProviderRegistry.Resolve(typeof(DocumentStream2));

	public static Stream CreateWrappedStream(Stream stream)
	{
		return new dxl(stream);
	}

	private SectorChainAllocator smallBlockStore;

	private FragmentList propertyTable;      // Property Table
	private StreamSource3 dataSource;
	private PageContext header;
	private External.NPOI.POIFS.FileSystem.DirectoryNode root;
	/// <summary>
	/// GetOffset() is the byte size of one block and is used in all offset arithmetic below.
	/// </summary>
	private SectorPosition bigBlockSize;

	// construct from nothing
	private DocumentStream2(bool paddingFile) : base()
	{
		bigBlockSize = FileSignatures.mxk;
		header = new PageContext(bigBlockSize);
		propertyTable = new FragmentList(header);
		smallBlockStore = new SectorChainAllocator(this, propertyTable.beoj(), new List<ChunkedIntArray>(), header);
		miniFatChains = new List<ChunkedIntArray>();
		chains = new List<ChunkedIntArray>();
		root = null;

		// New files start with three zeroed blocks in a growable buffer. The reading constructors
		// pass false and set the data source themselves.
		if (paddingFile)
			dataSource = new GrowableByteBuffer(new byte[bigBlockSize.GetOffset() * 3]);
	}

	public DocumentStream2() : this(true) // Create padding file only for new files
	{
		// Block 0 holds the single BAT itself and is marked -3, and block 1 is marked -2; -2 is
		// also passed to the property table.
		header.SetBatCount(1);
		header.SetBatEntries(new int[1]);

		ChunkedIntArray batBlock = ChunkedIntArray.CreateTerminated(bigBlockSize, false);
		batBlock.SetTag(0);
		chains.Add(batBlock);

		SetNextSector(0, -3);
		SetNextSector(1, -2);
		propertyTable.__n71321b9972b8701035b1145c(-2);
	}

	public DocumentStream2(FileInfo fileArg, bool writeable)
		: this(null, fileArg, writeable, true)
	{
	}

	public DocumentStream2(FileStream stream) : this(stream, true)
	{
	}

	public DocumentStream2(FileStream stream, bool writeable)
		: this(stream, null, writeable, false)
	{
	}

	public DocumentStream2(FileStream srcStream, FileInfo srcFileArg, bool writeArg, bool srcCloseArg) : this(false)
	{
		try {
			if (srcFileArg != null) {
				// Read access is enough: the data source copies the whole file into memory and the
				// stream is closed once the tables are loaded.
				srcStream = new FileStream(srcFileArg.FullName, FileMode.Open, FileAccess.Read);
				dataSource = new BufferedFileSource(srcStream, writeArg);
			}
			else {
				dataSource = new BufferedFileSource(srcStream, writeArg);
			}

			byte[] headerBuffer = new byte[512];
			// read the header block from the stream
			StreamIO.ReadFully(srcStream, headerBuffer);
			header = new PageContext(headerBuffer);
			LoadTables();

			// On success the stream is closed whatever srcCloseArg says. On failure it is closed
			// only when srcCloseArg is true.
			srcStream.Close();
		}
		catch (IOException) {
			if (srcCloseArg && srcStream != null) srcStream.Close();
			throw;
		}
		catch (Exception) {
			if (srcCloseArg && srcStream != null) srcStream.Close();
			throw;
		}

	}

	public DocumentStream2(Stream input) : this(false)
	{
		Stream stream = null;

		bool success = false;
		try {
			stream = input;
			Block headerBuffer = Block.aguw(512);
			// read the header block from the stream
			StreamIO.ReadFully(stream, headerBuffer.agvj());
			header = new PageContext(headerBuffer);
			// Sanity check the header
			ChunkChain.CheckBlockCount(header.GetBatCount());

			// The buffer is sized from what the header says; it is rejected above int.MaxValue
			// because a Block is sized by an int.
			long size = ChunkedIntArray.ComputeByteOffset(header);
			if (size > int.MaxValue)
				throw new ArgumentException(StringTable.GetLabel(-535709164));

			// This guarantees room for the header plus the whole stream. For example, a 512-byte
			// header and a 10000-byte stream need at least 10512.
			if (size < (headerBuffer.agvm() + stream.Length))
			{
				size = headerBuffer.agvm() + stream.Length;
			}

			// Create the block that'll hold it all
			Block data = Block.aguw((int)size);

			// Copy in the header
			headerBuffer.agur(0);
			data.agvh(headerBuffer.agvj());
			data.agur(headerBuffer.agvm());

			// The rest of the stream is read directly after the copied header, at the block's
			// current position.
			data.agur(data.aguq() + StreamIO.ReadFully(stream, data.agvj(), data.aguq(), (int)stream.Length));
			success = true;
			// All done
			dataSource = new GrowableByteBuffer(data.agvj(), data.aguq());
		}
		finally {
			if (stream != null) stream.Close();

			// CloseInputStream swallows an IOException when the read failed, so the original
			// exception surfaces; after success the IOException is rethrown as an Exception.
			this.CloseInputStream(input, success);
		}

		// The tables can only be loaded now, because GetSector reads through the data source set
		// above.
		LoadTables();
	}

	public StreamSource3 GetDataSource()
	{
		return dataSource;
	}

	public void SetDataSource(StreamSource3 source)
	{
		dataSource = source;
	}

	private void CloseInputStream(Stream stream, bool success)
	{
		try {
			stream.Close();
		}
		catch (IOException e) {
			if (success) throw new Exception(e.Message);
		}
	}

	/// <summary>
	/// Compares the first 8 bytes with a fixed constant, then rewinds to position 0, so the stream
	/// must be seekable.
	/// </summary>
	public static bool IsValidHeader(Stream input)
	{
		byte[] array = new byte[8];
		StreamIO.ReadFully(input, array);
		ChecksumValue signature = new ChecksumValue(0, array);
		input.Position = 0;
		return signature.GetChecksum() == -2226271756974174256L;
	}

	public static bool IsValidHeader(byte[] bytes)
	{
		ChecksumValue signature = new ChecksumValue(0, bytes);
		return signature.GetChecksum() == -2226271756974174256L;
	}

	private void LoadTables()
	{
		bigBlockSize = header.GetBlockSize();

		ChainTracker tracker = CreateFreeMap();

		// Each BAT position is marked in the tracker as it is read.
		foreach (int batAt in header.GetBatEntries())
		{
			ReadBatBlock(batAt, tracker);
		}

		// blocksLeft counts the BAT blocks not listed in the header, which must come from the XBAT
		// chain.
		int blocksLeft = header.GetBatCount() - header.GetBatEntries().Length;
		int xbatAt = header.GetXbatStartBlock();

		// Process the rest of the XBATs
		for (int x = 0; x < header.GetXbatCount(); x++)
		{
			tracker.pec(xbatAt);
			Block block = GetSector(xbatAt);
			ChunkedIntArray xbat = ChunkedIntArray.ReadFrom(bigBlockSize, block);
			xbat.SetTag(xbatAt);
			// The last word of each XBAT links to the next XBAT.
			xbatAt = xbat.GetEntry(bigBlockSize.GetLastWordIndex());
			miniFatChains.Add(xbat);

			// Process the BATs in the XBAT

			// each XBAT block has at most (blockSize / 4) - 1 BAT blocks after
			// it.
			// Don't count the link block of the xbat in blocksLeft
			int maxBat = System.Math.Min(blocksLeft, bigBlockSize.GetLastWordIndex());
			for (int i = 0; i < maxBat; i++)
			{
				int batAt = xbat.GetEntry(i);
				// An entry of -1 or -2 ends the BAT list of this XBAT early.
				if (batAt == -1 || batAt == -2)
				{
					break;
				}
				ReadBatBlock(batAt, tracker);
			}
			blocksLeft -= maxBat;
		}

		// Load the properties
		propertyTable = new FragmentList(header, this);
		List<ChunkedIntArray> smallBlocks = new List<ChunkedIntArray>();
		smallBlockStore = new SectorChainAllocator(this, propertyTable.beoj(), smallBlocks, header);
		int nextAt = header.GetSbatStartBlock();
		// Small-block table blocks are followed through GetNextSector, so every BAT must already
		// be loaded in chains.
		for (int i = 0; i < header.GetSbatCount(); i++)
		{
			tracker.pec(nextAt);
			Block block = GetSector(nextAt);
			ChunkedIntArray sbat = ChunkedIntArray.ReadFrom(bigBlockSize, block);
			sbat.SetTag(nextAt);
			smallBlocks.Add(sbat);
			nextAt = GetNextSector(nextAt);
		}
	}

	private void ReadBatBlock(int nextAt, ChainTracker tracker)
	{
		tracker.pec(nextAt);
		Block block = GetSector(nextAt);
		ChunkedIntArray batBlock = ChunkedIntArray.ReadFrom(bigBlockSize, block);
		batBlock.SetTag(nextAt);
		chains.Add(batBlock);
	}

	private ChunkedIntArray CreateBatBlock(int offset, bool isBAT)
	{
		ChunkedIntArray batBlock = ChunkedIntArray.CreateTerminated(bigBlockSize, !isBAT);
		batBlock.SetTag(offset);

		// Writing a zeroed block makes the sector exist in the data source. The in-memory table is
		// written there only by SyncWithDataSource.
		long byteOffset = (1 + offset) * bigBlockSize.GetOffset();
		Block block = Block.aguw(bigBlockSize.GetOffset());
		dataSource.__ncfdf608a563e7b8aeab9fb55(block, byteOffset);

		return batBlock;
	}

	public override Block GetSector(int offset)
	{
		// With 512-byte blocks, offset 3 maps to byte 2048 and offset -1 to byte 0.
		long byteOffset = (offset + 1) * bigBlockSize.GetOffset();
		try
		{
			return dataSource.__n0901b397232aadef4b66a7a3(bigBlockSize.GetOffset(), byteOffset);
		}
		catch (IndexOutOfRangeException e)
		{
			throw new IndexOutOfRangeException(StringTable.GetLabel(-535709147) + offset + StringTable.GetLabel(-535709102) + e);
		}
	}

	public override Block GetSectorOrExtend(int offset)
	{
		try
		{
			return GetSector(offset);
		}
		catch (IndexOutOfRangeException)
		{
			// Extend the file to the new size with zeros
			long blockWanted = (offset + 1) * bigBlockSize.GetOffset();

			Block block = Block.aguw(GetBlockSize());
			dataSource.__ncfdf608a563e7b8aeab9fb55(block, blockWanted);
			return GetSector(offset);
		}
	}

	public override SectorEntry GetChainCursor(int offset)
	{
		// Maps a sector number to the BAT block and index that hold its next-sector entry.
		return ChunkedIntArray.LocateEntry(offset, header, chains);
	}
	public override int GetNextSector(int offset)
	{
		SectorEntry bat = GetChainCursor(offset);
		return bat.bslg().GetEntry(bat.bslf());
	}

	public override void SetNextSector(int offset, int nextBlock)
	{
		SectorEntry bat = GetChainCursor(offset);
		bat.bslg().SetEntry(bat.bslf(), nextBlock);
	}

	public override int AllocateSector()
	{
		// i is the running count of entries in earlier BAT blocks, so i + j is a sector number.
		// With 128 entries per block, a free entry 5 in the second block gives 133.
		int wordCount = bigBlockSize.GetWordIndex();
		int i = 0;
		foreach (ChunkedIntArray interestedBATBlock in chains)
		{
			if (interestedBATBlock.HasUnassigned())
			{
				// found an empty spot in one of area the POIFS headers is tracking.
				for (int j = 0; j < wordCount; j++)
				{
					if (interestedBATBlock.GetEntry(j) == -1)
					{
						return i + j;
					}
				}
			}
			i += wordCount;
		}

		// If we've hit here, then we haven't found space for a new block
		// So, we need to extend.
		ChunkedIntArray newBat = CreateBatBlock(i, true);
		newBat.SetEntry(0, -3);
		chains.Add(newBat);

		ChunkedIntArray xbat = null;
		// The header keeps up to 109 BAT positions itself; beyond that, the positions go into XBAT
		// blocks.
		if (header.GetBatCount() < 109)
		{
			// We have the space in the header block
			int[] newEntries = new int[header.GetBatCount() + 1];
			Array.Copy(header.GetBatEntries(), 0, newEntries, 0, newEntries.Length - 1);
			newEntries[newEntries.Length - 1] = i;
			header.SetBatEntries(newEntries);
		}
		else
		{
			// Need to walk the XBAT blocks to find space there
			foreach (ChunkedIntArray candidate in miniFatChains)
			{
				if (candidate.HasUnassigned())
				{
					xbat = candidate;
					break;
				}
			}

			if (xbat == null)
			{
				// Need to create another xbat and a new bat for that xbat
				xbat = CreateBatBlock(i + 1, false);

				// the new xbat will refer to our new bat block
				xbat.SetEntry(0, i);
				newBat.SetEntry(1, -4);
				// After this line i names the XBAT's sector, which is then linked from the header
				// or from the previous XBAT's last word.
				i += 1;
				if (miniFatChains.Count == 0)
				{
					header.SetXbatStartBlock(i);
				}
				else
				{
					// the last xbat on the list must point to the newly
					// created xbat
					miniFatChains[miniFatChains.Count - 1].SetEntry(bigBlockSize.GetLastWordIndex(), i);
				}
				miniFatChains.Add(xbat);
				header.SetXbatCount(miniFatChains.Count);
			}
			else
			{
				for (int j = 0; j < bigBlockSize.GetLastWordIndex(); j++)
				{
					if (xbat.GetEntry(j) == -1)
					{
						xbat.SetEntry(j, i);
						break;
					}
				}
			}
		}

		// BatCount is kept equal to the number of loaded BAT blocks. The returned sector is the
		// one right after the last block created.
		header.SetBatCount(chains.Count);
		return i + 1;
	}

	protected internal long GetLength()
	{
		return dataSource.__nd7d57639a29264d22e2aadb4();
	}

	public override ChainTracker CreateFreeMap()
	{
		return new ChainTracker(dataSource.__nd7d57639a29264d22e2aadb4(), this);
	}

	public FragmentList GetSectorAllocation() { return propertyTable; }
	public SectorChainAllocator GetDirectory() { return smallBlockStore; }

	public void RegisterEntry(OleDocumentEntry stream)
	{
		propertyTable.beoh(stream.GetProperty());
	}

	public void RegisterProperty(ElementA property)
	{
		propertyTable.beoh(property);
	}

	public IIndexedEntry CreateStream(Stream stream, string name)
	{
		return GetRootNode().cndq(name, stream);
	}

	public IIndexedEntry CreateStream(string name, int size, ISegmentVisitor writer)
	{
		return GetRootNode().cndq(name, size, writer);
	}

	public IDirectoryEntry GetDocumentEntry(string name)
	{
		return GetRootNode().GetEntry(name);
	}

	public void CommitChanges()
	{
		// Only a file-backed source can be committed in place; other sources use CommitTo.
		if (!(dataSource is BufferedFileSource))
		{
			throw new ArgumentException(StringTable.GetLabel(-535709114));
		}
		SyncWithDataSource();
	}

	public void CommitTo(Stream stream)
	{
		SyncWithDataSource();
		dataSource.__nd415a9fc03258a7c1ef7894f(stream);
	}

	private void SyncWithDataSource()
	{
		// Properties are renumbered and written into the root chain first. Then the header goes to
		// sector -1, each BAT and XBAT block goes to the sector in its tag, and the small blocks
		// are flushed last.
		SectorChain chain = new SectorChain((RootStorage)this, header.GetRootStartBlock());
		propertyTable.RenumberItems();
		propertyTable.WriteItems(chain);

		hqa headerWriter = new hqa(header);
		headerWriter.bqnq(GetSector(-1));
		foreach (ChunkedIntArray batBlock in chains)
		{
			Block block = GetSector(batBlock.GetTag());
			SectorWriter.avba(batBlock, block);
		}
		foreach (ChunkedIntArray xbat in miniFatChains)
		{
			Block block = GetSector(xbat.GetTag());
			SectorWriter.avba(xbat, block);
		}
		smallBlockStore.FlushSectors();
	}

	public void Close()
	{
		dataSource.__n10ba31cc23855a3fc2781c4e();
	}

	public External.NPOI.POIFS.FileSystem.DirectoryNode GetRootNode()
	{
		// The root node is built lazily from the property table's root, once per instance.
		if (root == null)
		{
			root = new External.NPOI.POIFS.FileSystem.DirectoryNode((ElementA)propertyTable.beoj(), this, (External.NPOI.POIFS.FileSystem.DirectoryNode)null);
		}

		return root;
	}

	public DocumentStream GetDocumentStream(string documentName)
	{
		return GetRootNode().cndx(documentName);
	}

	public void RemoveEntry(External.NPOI.POIFS.FileSystem.EntryNode entry)
	{
		// A document entry's contents are reset before its property is removed.
		if (entry is IIndexedEntry)
		{
			OleDocumentEntry document = new OleDocumentEntry((DocumentProperty)(object)entry.cnei(), this);
			document.Reset();
		}

		propertyTable.beoi(entry.cnei());
	}

	protected object[] ToObjectArray()
	{
		// When the root's flag is true, this returns the root's array, while GetEnumeratorValues
		// returns null; when the flag is false, this returns an empty array and the enumerator
		// comes from the root.
		if (((IIndexedCollection)GetRootNode()).IsReadOnlyFlag())
		{
			Array rootArray = ((IIndexedCollection)GetRootNode()).GetArray();
			object[] result = new object[rootArray.Length];
			for (int i = 0; i < rootArray.Length; i++)
			{
				result[i] = rootArray.GetValue(i);
			}
			return result;
		}
		else
		{
			return new object[0];
		}
	}

	protected IEnumerator GetEnumeratorValues()
	{
		if (((IIndexedCollection)GetRootNode()).IsReadOnlyFlag())
		{
			return null;
		}
		else
		{
			return ((IIndexedCollection)GetRootNode()).GetUntypedEnumerator();
		}
	}

	protected string ReadName()
	{
		return StringTable.GetLabel(-535708224);
	}

	public int GetBlockSize() { return bigBlockSize.GetOffset(); }

	public SectorPosition GetSectorConfig()
	{
		return bigBlockSize;
	}

	public override int GetBlockSizeValue()
	{
		return GetBlockSize();
	}

	public bool IsReadOnlyFlag()
	{
		return ((IIndexedCollection)GetRootNode()).IsReadOnlyFlag();
	}

	public string GetName()
	{
		return ReadName();
	}

	public Array GetArray()
	{
		return ToObjectArray();
	}

	public IEnumerator GetUntypedEnumerator()
	{
		return GetEnumeratorValues();
	}
}
