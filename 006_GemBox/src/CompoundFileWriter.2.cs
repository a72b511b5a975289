/*
 * Writes a compound-file (structured storage) image of the storage tree exposed by a
 * BinaryDocumentReader. The constructor fixes 512-byte sectors, 64-byte mini sectors and a
 * 4096-byte cutoff, then Build walks the tree once. That walk creates directory entries, links
 * siblings into a search tree per storage, buffers small streams in a mini stream, and assigns
 * sector numbers to every chain. Save emits header, large streams, mini FAT, mini stream,
 * directory, FAT and DIFAT in exactly the order Build allocated them. Sector numbers are positions
 * in the output, so changing one order without the other breaks every chain.
 */
using System.Collections;
using System.Globalization;
using System.IO;

internal sealed class CompoundFileWriter : CompoundFile
{
    private BinaryDocumentReader reader;
    private Stream output;
    /// <summary>
    /// A directory entry's index in this list is its id, which the sibling and child links and the
    /// directory-sector layout both rely on. The root is always index 0.
    /// </summary>
    private ArrayList entries = new ArrayList();

    public CompoundFileWriter(BinaryDocumentReader reader, Stream output)
    {
        sectorSize = 512;
        miniSectorSize = 64;
        miniStreamCutoff = 4096;
        fat = new ArrayList();
        miniFat = new ArrayList();
        miniStream = new MemoryStream();
        this.reader = reader;
        this.output = output;
        // Save depends on the chain starts, counts and sizes that Build computes here.
        Build();
    }

    public void Save()
    {
        BinaryWriter writer = new BinaryWriter(output);
        WriteHeader(writer);
        // Large streams are written first because AddEntry allocated their FAT chains before any
        // other chain. Both passes use the same ForEachItem walk, so the streams come out in
        // allocation order.
        reader.GetIssues().ForEachItem(new ItemAction(WriteLargeStream));
        // When no small stream has data, Build marks the mini FAT and mini stream with -2 and
        // allocates no sectors for them, so nothing may be written here.
        if (miniStreamSize > 0)
        {
            WriteAllocationTable(writer, miniFat);
            WriteMiniStream();
        }
        WriteDirectory(writer);
        WriteAllocationTable(writer, fat);
        WriteDifat(writer);
    }

    private void Build()
    {
        DirectoryEntry root = new DirectoryEntry();
        root.Item = reader.GetIssues();
        root.LeftSibling = -1;
        root.RightSibling = -1;
        root.Child = -1;
        entries.Add(root);
        // AddEntry appends directory entries and allocates each stream's chain in visiting order.
        reader.GetIssues().ForEachItem(new ItemAction(AddEntry), root);

        if (miniFat.Count > 0)
        {
            // The mini FAT takes 4 bytes per mini sector, so 200 mini sectors need 800 bytes,
            // which is 2 regular sectors. Its chain and then the mini stream's chain follow the
            // large-stream chains.
            miniFatStart = AllocateChain(miniFat.Count * 4, fat, sectorSize);
            // This works because AllocateChain just appended exactly this chain's entries at the
            // end of the FAT.
            miniFatSectorCount = fat.Count - miniFatStart;
            miniStreamStart = AllocateChain((int)miniStream.Length, fat, sectorSize);
            miniStreamSize = (int)miniStream.Length;
        }
        else
        {
            // -2 is the end-of-chain value, used here to mark a structure that is absent.
            miniFatStart = -2;
            miniFatSectorCount = 0;
            miniStreamStart = -2;
            miniStreamSize = 0;
        }

        // Each directory entry is 128 bytes, so a 512-byte sector holds 4 of them.
        directoryStart = AllocateChain(entries.Count * 128, fat, sectorSize);
        AllocateTables();
    }

    private void AllocateTables()
    {
        // FAT sectors must also describe themselves and the DIFAT sectors. The loop therefore
        // repeats until adding those sectors no longer raises the total. The header carries 109
        // FAT sector numbers, and each DIFAT sector carries 127 more plus a next pointer.
        int entriesPerSector = sectorSize / 4;
        int difatEntriesPerSector = entriesPerSector - 1;
        int total = fat.Count;
        int previous;
        do
        {
            previous = total;
            fatSectorCount = DivideRoundUp(total, entriesPerSector);
            if (fatSectorCount > 109)
                difatSectorCount = DivideRoundUp(fatSectorCount - 109, difatEntriesPerSector);
            else
                difatSectorCount = 0;
            // For example, with 200 entries: 2 FAT sectors give a total of 202, and 202 still
            // needs 2 sectors, so the loop stops at 202.
            total = fat.Count + fatSectorCount + difatSectorCount;
        }
        while (total > previous);

        // FAT and DIFAT sectors are placed after all data chains and are tagged in the FAT with
        // their kind instead of a chain link.
        fatStart = AppendSectors(fatSectorCount, SectorKind.SAT);
        if (difatSectorCount > 0)
            difatStart = AppendSectors(difatSectorCount, SectorKind.MSAT);
        else
            difatStart = -2;

        // A consistency check that the sectors just appended bring the FAT to exactly the size the
        // loop settled on.
        if (fat.Count != total)
            throw new CompoundFileException(ResourceStrings.GetString(-1865302796));
    }

    private void AddEntry(ParseResult item)
    {
        DirectoryEntry entry = new DirectoryEntry();
        entry.Item = item.GetLeftOperand();
        entry.LeftSibling = -1;
        entry.RightSibling = -1;
        entry.Child = -1;
        int index = entries.Add(entry);

        DeferredContent content = item.GetLeftOperand() as DeferredContent;
        if (content != null)
        {
            // Streams under the cutoff live in the mini stream and use 64-byte mini sectors;
            // streams at or above it get regular sectors.
            if (content.GetLength() < miniStreamCutoff)
            {
                if (content.GetLength() == 0)
                {
                    // An empty stream gets no chain at all, only the -2 start marker.
                    content.SourceIndex = -2;
                }
                else
                {
                    content.SourceIndex = AllocateChain(content.GetLength(), miniFat, miniSectorSize);
                    // Small-stream bytes are copied into the mini stream now, padded to 64 bytes,
                    // so each stream begins at the mini sector its chain claims.
                    WriteContent(content, miniStream, miniSectorSize);
                }
            }
            else
            {
                // Only sector numbers are reserved here; WriteLargeStream writes the bytes during
                // Save.
                content.SourceIndex = AllocateChain(content.GetLength(), fat, sectorSize);
            }
        }
        else
        {
            // A storage stores its own entry in the slot at its GetOperatorCode(), where its
            // children look for their parent.
            item.GetItems()[item.GetOperatorCode()] = entry;
        }

        // The parent is read from the slot one below the item's GetOperatorCode(), and the new
        // entry is linked into that parent's child tree by name.
        DirectoryEntry parent = (DirectoryEntry)item.GetItems()[item.GetOperatorCode() - 1];
        InsertIntoTree(ref parent.Child, entry.Item.GetName(), index);
    }

    private static int AllocateChain(int length, ArrayList chain, int size)
    {
        int start = chain.Count;
        // Each entry stores the index of the next one (the current Count plus 1), and the last
        // stores -2. For example, 1000 bytes at 512 per sector appends [start+1, -2].
        for (int count = DivideRoundUp(length, size), i = 0; i < count - 1; i++)
            chain.Add(chain.Count + 1);
        chain.Add(-2);
        return start;
    }

    private int AppendSectors(int count, SectorKind kind)
    {
        int start = fat.Count;
        for (int i = 0; i < count; i++)
            fat.Add(kind);
        return start;
    }

    private void InsertIntoTree(ref int slot, string name, int index)
    {
        // -1 marks an empty link, so the first name to arrive becomes the root of that subtree.
        if (slot == -1)
        {
            slot = index;
            return;
        }

        DirectoryEntry node = (DirectoryEntry)entries[slot];
        // This builds a plain unbalanced binary tree. A name that is not less, including an equal
        // one, goes to the right.
        if (IsLess(name, node.Item.GetName()))
        {
            InsertIntoTree(ref node.LeftSibling, name, index);
            return;
        }
        InsertIntoTree(ref node.RightSibling, name, index);
    }

    /// <summary>
    /// Orders names by length first and then ordinally: "AB" sorts before "ABC", and "AB" sorts
    /// before "AC".
    /// </summary>
    private static bool IsLess(string first, string second)
    {
        if (first.Length < second.Length)
            return true;
        if (first.Length > second.Length)
            return false;
        return CultureInfo.InvariantCulture.CompareInfo.Compare(first, second, CompareOptions.Ordinal) < 0;
    }

    private void WriteHeader(BinaryWriter writer)
    {
        writer.Write(Signature);
        writer.Write(reader.GetBlock16());
        writer.Write(reader.versionCode);
        writer.Write(reader.subVersion);
        // 0xFFFE is the byte-order mark. The shifts that follow are powers of two: 2^9 = 512 and
        // 2^6 = 64. The size fields are reset to match those shifts.
        writer.Write((ushort)65534);
        sectorSize = 512;
        writer.Write((ushort)9);
        miniSectorSize = 64;
        writer.Write((ushort)6);
        writer.Write(reader.GetBlock10());
        writer.Write(fatSectorCount);
        writer.Write(directoryStart);
        writer.Write(reader.GetBlock4());
        writer.Write(miniStreamCutoff);
        writer.Write(miniFatStart);
        writer.Write(miniFatSectorCount);
        writer.Write(difatStart);
        writer.Write(difatSectorCount);
        // FAT sectors are contiguous, so header slot i holds fatStart + i, and slots past
        // fatSectorCount are filled with -1.
        for (int i = 0; i < 109; i++)
        {
            if (i < fatSectorCount)
                writer.Write(fatStart + i);
            else
                writer.Write(-1);
        }
    }

    private void WriteLargeStream(ParseResult item)
    {
        DeferredContent content = item.GetLeftOperand() as DeferredContent;
        // Smaller streams were already copied into the mini stream during Build.
        if (content != null && content.GetLength() >= miniStreamCutoff)
            WriteContent(content, output, sectorSize);
    }

    private static void WriteContent(DeferredContent content, Stream stream, int size)
    {
        byte[] bytes = content.GetContent();
        WritePadded(bytes, bytes.Length, stream, size);
    }

    /// <summary>
    /// Pads with GetPadding(count, size) zero bytes so that the written data fills whole sectors,
    /// as the chains assume.
    /// </summary>
    private static void WritePadded(byte[] bytes, int count, Stream stream, int size)
    {
        stream.Write(bytes, 0, count);
        for (int padding = GetPadding(count, size), i = 0; i < padding; i++)
            stream.WriteByte(0);
    }

    private void WriteAllocationTable(BinaryWriter writer, ArrayList chain)
    {
        foreach (int value in chain)
            writer.Write(value);
        // GetPadding works in bytes; dividing by 4 turns it into the number of -1 entries needed
        // to finish the last table sector.
        for (int padding = GetPadding(chain.Count * 4, sectorSize) / 4, i = 0; i < padding; i++)
            writer.Write(-1);
    }

    private void WriteMiniStream()
    {
        // GetBuffer can return more bytes than were written, so the count is limited to Length.
        WritePadded(miniStream.GetBuffer(), (int)miniStream.Length, output, sectorSize);
    }

    private void WriteDirectory(BinaryWriter writer)
    {
        foreach (DirectoryEntry entry in entries)
            WriteEntry(writer, entry);
        for (int padding = GetPadding(entries.Count * 128, sectorSize), i = 0; i < padding; i++)
            writer.Write((byte)0);
    }

    private void WriteEntry(BinaryWriter writer, DirectoryEntry entry)
    {
        StorageItem2 item = entry.Item;
        EntryKind kind;
        int start, size;
        // The root is recognised by reference, and its start and size describe the mini stream.
        if (ReferenceEquals(item, reader.issues))
        {
            kind = EntryKind.RootStorage;
            start = miniStreamStart;
            size = miniStreamSize;
        }
        else if (item is Storage)
        {
            kind = EntryKind.UserStorage;
            start = 0;
            size = 0;
        }
        else if (item is DeferredContent content)
        {
            kind = EntryKind.UserStream;
            start = content.SourceIndex;
            size = content.GetLength();
        }
        else
        {
            throw new CompoundFileException(ResourceStrings.GetString(-1865302847));
        }

        string name = item.GetName();
        foreach (char ch in name)
            writer.Write((ushort)ch);
        // The name field holds 32 UTF-16 units. The length that follows is in bytes and includes a
        // terminator, so a 10-character name gives 22.
        for (int padding = 32 - name.Length, i = 0; i < padding; i++)
            writer.Write((ushort)0);
        writer.Write((ushort)((name.Length + 1) * 2));
        writer.Write((byte)kind);
        writer.Write((byte)0);
        writer.Write(entry.LeftSibling);
        writer.Write(entry.RightSibling);
        writer.Write(entry.Child);
        writer.Write(item.GetClassId());
        writer.Write(item.GetStateBits());
        writer.Write(item.GetCreationTime());
        writer.Write(item.GetModifiedTime());
        writer.Write(start);
        writer.Write(size);
        writer.Write(item.GetReserved());
    }

    private void WriteDifat(BinaryWriter writer)
    {
        // Each DIFAT sector holds 127 FAT sector numbers and uses its last slot to point to the
        // next DIFAT sector.
        int entriesPerSector = sectorSize / 4 - 1;
        int remaining = fatSectorCount - 109;
        int next = fatStart + 109;
        for (int sector = 0; sector < difatSectorCount; sector++)
        {
            for (int i = 0; i < entriesPerSector; i++)
            {
                if (remaining > 0)
                {
                    writer.Write(next);
                    next++;
                    remaining--;
                }
                else
                {
                    writer.Write(-1);
                }
            }

            // DIFAT sectors are contiguous, so the next one is difatStart + sector + 1. For
            // example, 300 FAT sectors leave 191 beyond the header: the first DIFAT sector holds
            // 127 and links onward, and the second holds 64, then -1 padding, then -2.
            if (remaining > 0)
                writer.Write(difatStart + sector + 1);
            else
                writer.Write(-2);
        }
    }
}
