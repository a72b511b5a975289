using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Creates an OLE2 compound file.
/// </summary>
internal sealed class CompoundFileWriter : CompoundFileBase
{
    /// <summary>
    /// The compound file with its directories.
    /// </summary>
    private CompoundFile file;

    /// <summary>
    /// The output stream.
    /// </summary>
    private Stream output;

    /// <summary>
    /// The directory tree nodes.
    /// </summary>
    private ArrayList nodes = new ArrayList();

    /// <summary>
    /// The mini stream: the short streams, written in 64-byte mini sectors.
    /// </summary>
    private MemoryStream dns;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompoundFileWriter" /> class.
    /// </summary>
    /// <param name="file">The compound file.</param>
    /// <param name="output">The destination stream.</param>
    public CompoundFileWriter(CompoundFile file, Stream output)
        : base()
    {
        // 512-byte sectors, 64-byte mini sectors and a 4096-byte cutoff between mini and regular
        // streams; the header writes these as shifts 9 and 6.
        sectorSize = 512;
        miniSectorSize = 64;
        fatSectorCount = 4096;

        directoryEntries = new ArrayList();
        miniStreamEntries = new ArrayList();
        dns = new MemoryStream();

        this.file = file;
        this.output = output;

        // Every sector is allocated up front, so the header written by Save already knows all
        // counts and offsets.
        Prepare();
    }

    /// <summary>
    /// Write out an OLE2 compound file.
    /// </summary>
    public void Save()
    {
        BinaryWriter writer = new BinaryWriter(output);
        WriteHeader(writer);

        // Only streams of 4096 bytes or more are written as regular sectors here, in the same
        // visit order used when they were allocated.
        file.GetRoot().Visit(delegate (VisitContext context)
        {
            if (context.GetEntry() is MimePartBase part)
            {
                if (part.GetLength() >= fatSectorCount)
                {
                    WriteStream(part, output, sectorSize);
                }
            }
        });

        // The mini stream parts are only written when any stream went into the mini stream.
        if (directoryStart > 0)
        {
            WriteEntries(writer, miniStreamEntries);
            WriteMiniStream();
        }

        // The write order of the sections must match the allocation order in Prepare, or sector
        // indexes point at the wrong data.
        WriteDirectory(writer);
        WriteEntries(writer, directoryEntries);
        WriteDifat(writer);
    }

    /// <summary>
    /// Builds the directory tree and allocates the sectors.
    /// </summary>
    private void Prepare()
    {
        CompoundFileBase.TreeNode rootNode = new CompoundFileBase.TreeNode();
        rootNode.part = file.GetRoot();
        rootNode.startSector = -1;
        rootNode.sectorCount = -1;
        // -1 marks an empty child slot; the node's three fields are reused as left, right and
        // child links.
        rootNode.depth = -1;

        nodes.Add(rootNode);
        file.GetRoot().VisitWithState(AddEntry, rootNode);

        if (miniStreamEntries.Count > 0)
        {
            // Chains for the mini stream tables are reserved in the main sector list before the
            // directory's chain.
            difatStart = AllocateChain(miniStreamEntries.Count * 4, directoryEntries, sectorSize);
            difatSectorCount = directoryEntries.Count - difatStart;
            miniFatStart = AllocateChain((int)dns.Length, directoryEntries, sectorSize);
            directoryStart = (int)dns.Length;
        }
        else
        {
            difatStart = -2;
            // -2 is the end-of-chain marker, used here for sections that are absent.
            difatSectorCount = 00;
            miniFatStart = -2;
            directoryStart = 00;
        }

        // Each directory entry takes 128 bytes, so four entries fill one 512-byte sector.
        miniFatSectorCount = AllocateChain(nodes.Count * 128, directoryEntries, sectorSize);

        AllocateFatSectors();
    }

    /// <summary>
    /// Calculate the space needed to hold extra info blocks
    /// </summary>
    /// <remarks>
    /// Numbers of sectors needed depend on big block size
    /// Because of changing sector size for extended size, must be dynamic.
    /// </remarks>
    private void AllocateFatSectors()
    {
        // A 512-byte sector holds 128 four-byte entries; a DIFAT sector keeps one slot for its
        // next-sector link, leaving 127.
        int entriesPerSector = sectorSize / 4;
        int entriesPerDifatSector = entriesPerSector - 1;

        int total, previous;
        total = directoryEntries.Count;
        // Adding table sectors enlarges the table that describes them, so the count is recomputed
        // until stable: 200 data sectors need 2 table sectors, and 202 still need 2.
        do
        {
            previous = total;

            miniFatCount = CompoundFileBase.CeilDiv(total, entriesPerSector);

            // The header lists only the first 109 table sectors; any beyond that need extra DIFAT
            // sectors.
            if (miniFatCount > 109)
            {
                rootEntry = CompoundFileBase.CeilDiv(miniFatCount - 109, entriesPerDifatSector);
            }
            else
            {
                rootEntry = 0;
            }

            total = directoryEntries.Count + miniFatCount + rootEntry;
        } while (total > previous);

        firstFatSector = AddSectors(miniFatCount, CompoundFileBase.SectorMarker.SAT);
        if (rootEntry > 0)
        {
            directoryCount = AddSectors(rootEntry, CompoundFileBase.SectorMarker.MSAT);
        }
        else
        {
            directoryCount = -2;
        }

        // double check what we just did
        if (directoryEntries.Count != total)
        {
            throw new CompoundFileException(StringPool.GetString(-1530272821));
        }
    }

    /// <summary>
    /// Adds a directory entry to the tree and allocates its sectors.
    /// </summary>
    /// <param name="context">The visit context.</param>
    private void AddEntry(VisitContext context)
    {
        CompoundFileBase.TreeNode node = new CompoundFileBase.TreeNode();
        node.part = context.GetEntry();
        node.startSector = -1;
        node.sectorCount = -1;
        node.depth = -1;
        // Index into nodes doubles as the directory entry number used in sibling links.
        int index = nodes.Add(node);

        if (context.GetEntry() is MimePartBase part)
        {
            if (part.GetLength() < fatSectorCount)
            {
                // Empty streams own no sectors and get the end-of-chain marker as start.
                if (part.GetLength() == 0)
                {
                    part.ChunkOffset = -2;
                }
                else
                {
                    part.ChunkOffset = AllocateChain(part.GetLength(), miniStreamEntries, miniSectorSize);
                    // Small streams are appended to the mini stream in visit order, matching the
                    // mini sector chain just allocated.
                    WriteStream(part, dns, miniSectorSize);
                }
            }
            else
            {
                part.ChunkOffset = AllocateChain(part.GetLength(), directoryEntries, sectorSize);
            }
        }
        else
        {
            // Storages register themselves at their depth so children found later can attach to
            // them.
            context.GetSiblings()[context.GetDepth()] = node;
        }

        // The parent is the storage registered at the depth above, so a parent must be visited
        // before its children.
        CompoundFileBase.TreeNode parent = (CompoundFileBase.TreeNode)context.GetSiblings()[context.GetDepth() - 1];

        InsertNode(ref parent.depth, node.part.GetName(), index);
    }

    /// <summary>
    /// Allocates a contiguous chain of blocks.
    /// </summary>
    /// <param name="size">The size of the data.</param>
    /// <param name="entries">The collection that receives the chain.</param>
    /// <param name="blockSize">The block size.</param>
    /// <returns>The first block index.</returns>
    /// <remarks>
    /// Must appear contiguously
    /// </remarks>
    private static int AllocateChain(int size, ArrayList entries, int blockSize)
    {
        int start = entries.Count;
        int count = CompoundFileBase.CeilDiv(size, blockSize);

        // Sectors are contiguous, each pointing to the next index, ending with -2; a size of 0
        // still reserves one entry.
        for (int index = 0; index < count - 1; index++)
        {
            entries.Add(entries.Count + 1);
        }

        entries.Add(-2);

        return start;
    }

    /// <summary>
    /// Writes bigBlock allocations for file.
    /// </summary>
    /// <param name="count">The number of index.</param>
    /// <param name="marker">The value to write.</param>
    /// <returns>First index.</returns>
    private int AddSectors(int count, CompoundFileBase.SectorMarker marker)
    {
        int start = directoryEntries.Count;

        for (int index = 0; index < count; index++)
        {
            directoryEntries.Add(marker);
        }

        return start;
    }

    /// <summary>
    /// Browses the directory tree.
    /// </summary>
    /// <param name="slot">The root node.</param>
    /// <param name="name">The entry name.</param>
    /// <param name="index">The entry index.</param>
    private void InsertNode(ref int slot, string name, int index)
    {
        // An empty slot of -1 takes the new entry; otherwise the name goes left or right by its
        // order against the occupant.
        if (slot == -1)
        {
            slot = index;
            return;
        }

        // The tree is not balanced; names are only placed by comparison, so insertion order shapes
        // its depth.
        CompoundFileBase.TreeNode node = (CompoundFileBase.TreeNode)nodes[slot];
        if (IsLess(name, node.part.GetName()))
        {
            InsertNode(ref node.startSector, name, index);
        }
        else
        {
            InsertNode(ref node.sectorCount, name, index);
        }
    }

    /// <summary>
    /// Determines whether a string is ordered before another, by length first and then ordinally.
    /// </summary>
    /// <param name="source">The source string.</param>
    /// <param name="target">The target string.</param>
    /// <returns><c>true</c> if source string is ordered before target string; otherwise <c>false</c>.</returns>
    private static bool IsLess(string source, string target)
    {
        // Shorter names sort first, then equal-length names by ordinal code units, so "Zz"
        // precedes "Abc".
        if (source.Length < target.Length)
        {
            return true;
        }
        else if (source.Length > target.Length)
        {
            return false;
        }

        return CultureInfo.InvariantCulture.CompareInfo.Compare(source, target, CompareOptions.Ordinal) < 0;
    }

    /// <summary>
    /// Writes out the file header.
    /// </summary>
    /// <param name="writer">The destination stream.</param>
    private void WriteHeader(BinaryWriter writer)
    {
        writer.Write(CompoundFileBase.Signature);
        writer.Write(file.GetClassId());
        writer.Write(file.minorVersion);
        writer.Write(file.majorVersion);
        // 0xFFFE is the byte-order mark of the compound file format.
        writer.Write((ushort)0xFFFE);

        sectorSize = 512;
        // Sector sizes are written as powers of two: 9 for 512 and 6 for 64.
        writer.Write((ushort)9);

        miniSectorSize = 64;
        writer.Write((ushort)6);

        writer.Write(file.GetReservedBytes());
        writer.Write(miniFatCount);
        writer.Write(miniFatSectorCount);
        writer.Write(file.GetStateBits());
        writer.Write(fatSectorCount);

        writer.Write(difatStart);
        writer.Write(difatSectorCount);
        writer.Write(directoryCount);
        writer.Write(rootEntry);

        // The header holds 109 table sector slots; unused slots are filled with -1.
        for (int index = 0; index < 109; index++)
        {
            if (index < miniFatCount)
            {
                writer.Write(firstFatSector + index);
            }
            else
            {
                writer.Write(-1);
            }
        }
    }

    /// <summary>
    /// Writes a stream entry padded to the block size.
    /// </summary>
    /// <param name="part">The stream entry.</param>
    /// <param name="destination">The destination stream.</param>
    /// <param name="blockSize">The size of the blocks.</param>
    private static void WriteStream(MimePartBase part, Stream destination, int blockSize)
    {
        byte[] data = part.GetData();
        WritePadded(data, data.Length, destination, blockSize);
    }

    /// <summary>
    /// Writes the data and pads the remainder of the last block.
    /// </summary>
    /// <param name="data">The data to write.</param>
    /// <param name="length">The length.</param>
    /// <param name="destination">The stream.</param>
    /// <param name="blockSize">The size of the blocks.</param>
    private static void WritePadded(byte[] data, int length, Stream destination, int blockSize)
    {
        destination.Write(data, 0, length);

        // Pads with zeros to a whole block so the next stream starts on a block boundary.
        int padding = CompoundFileBase.PaddingToSector(length, blockSize);
        for (int index = 0; index < padding; index++)
        {
            destination.WriteByte(0);
        }
    }

    /// <summary>
    /// Writes <see cref="System.Collections.ArrayList" /> with <see cref="System.Int32" /> values to a given <see cref="BinaryWriter" />.
    /// </summary>
    /// <param name="writer">The stream.</param>
    /// <param name="entries">The collection.</param>
    private void WriteEntries(BinaryWriter writer, ArrayList entries)
    {
        foreach (int entry in entries)
        {
            writer.Write(entry);
        }

        int index;
        int padding;
        // Pads the entry list with -1 up to a full sector.
        padding = CompoundFileBase.PaddingToSector(entries.Count * 4, sectorSize) / 4;
        for (index = 0; index < padding; index++)
        {
            writer.Write(-1);
        }
    }

    /// <summary>
    /// Writes the mini stream.
    /// </summary>
    private void WriteMiniStream()
    {
        // GetBuffer may be longer than the data, so only the written length is used.
        WritePadded(dns.GetBuffer(), (int)dns.Length, output, sectorSize);
    }

    /// <summary>
    /// Writes <see cref="System.Collections.ArrayList" /> with <see cref="CompoundFileBase.TreeNode" /> values to a given <see cref="BinaryWriter" />
    /// </summary>
    /// <param name="writer">The stream.</param>
    private void WriteDirectory(BinaryWriter writer)
    {
        foreach (CompoundFileBase.TreeNode node in nodes)
        {
            WriteDirectoryEntry(writer, node);
        }

        int index;
        int padding;
        padding = CompoundFileBase.PaddingToSector(nodes.Count * 128, sectorSize);
        for (index = 0; index < padding; index++)
        {
            writer.Write((byte)0);
        }
    }

    /// <summary>
    /// Writes entry.
    /// </summary>
    /// <param name="writer">The stream.</param>
    /// <param name="node">The data to write.</param>
    private void WriteDirectoryEntry(BinaryWriter writer, CompoundFileBase.TreeNode node)
    {
        ContentPartBase entry = node.part;
        CompoundFileBase.EntryType type;
        int start, size;

        if (entry == file.root)
        {
            type = CompoundFileBase.EntryType.RootStorage;
            start = miniFatStart;
            // The root entry's start and size describe the mini stream container.
            size = directoryStart;
        }
        else if (entry is StorageDirectory)
        {
            type = CompoundFileBase.EntryType.UserStorage;
            start = 0;
            size = 0;
        }
        else if (entry is MimePartBase)
        {
            MimePartBase part = (MimePartBase)node.part;
            type = CompoundFileBase.EntryType.UserStream;
            start = part.ChunkOffset;
            size = part.GetLength();
        }
        else
        {
            throw new CompoundFileException(StringPool.GetString(-1530272778));
        }

        string name = entry.GetName();

        foreach (char character in name)
        {
            writer.Write((ushort)character);
        }

        int index;
        int padding;

        // Names are padded to a 32-character field; a name longer than 32 characters would
        // overflow the entry.
        padding = 32 - name.Length;
        for (index = 0; index < padding; index++)
        {
            writer.Write((ushort)0);
        }

        // The stored name length counts bytes including the terminating zero character: "Root"
        // gives (4 + 1) * 2 = 10.
        writer.Write((ushort)((name.Length + 1) * 2));
        writer.Write((byte)type);
        writer.Write((byte)0);
        // The reused node fields are written as left sibling, right sibling and child links.
        writer.Write(node.startSector);
        writer.Write(node.sectorCount);
        writer.Write(node.depth);
        writer.Write(entry.GetClassId());
        writer.Write(entry.GetStateBits());
        writer.Write(entry.GetCreationTime());
        writer.Write(entry.GetModifiedTime());
        writer.Write(start);
        writer.Write(size);
        writer.Write(entry.GetSizeHigh());
    }

    /// <summary>
    /// Writes out an OLE2 compound file MSATBlocks.
    /// </summary>
    /// <param name="writer">The stream.</param>
    private void WriteDifat(BinaryWriter writer)
    {
        int remaining, sector, fatIndex, slot;
        // Each DIFAT sector holds 127 table sector indexes plus a link to the next DIFAT sector.
        int entriesPerSector = (sectorSize / 4) - 1;
        remaining = miniFatCount - 109;
        // The first 109 table sectors are already listed in the header, so the DIFAT continues
        // from the 110th.
        fatIndex = firstFatSector + 109;
        for (sector = 0; sector < rootEntry; sector++)
        {
            for (slot = 00; slot < entriesPerSector; slot++)
            {
                if (remaining > 0)
                {
                    writer.Write(fatIndex);
                    fatIndex++;
                    remaining--;
                }
                else
                {
                    writer.Write(-1);
                }
            }

            if (remaining > 0)
            {
                // DIFAT sectors are contiguous, so the link is simply the next sector index; the
                // last one gets -2.
                writer.Write(directoryCount + sector + 1);
            }
            else
            {
                writer.Write(-2);
            }
        }
    }
}
