/*
 * Reads a file in the Compound File Binary layout from a stream into a tree of Storage and stream
 * items. The constructor must run its steps in this order: the header gives sector sizes and start
 * sectors, the DIFAT lists the FAT sectors, the FAT links every other chain, the directory walk
 * creates the items and records where the mini stream lives, and only then can the mini FAT and
 * mini stream be loaded. Stream items are created as DeferredContent and get their bytes later
 * through GetStreamData. If the signature does not match, IsValid is false and nothing more is
 * read.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using GemBox.Document;

internal sealed class CompoundFileReader : CompoundFile
{
    private BinaryDocumentReader documentReader;
    /// <summary>
    /// Kept after loading because GetStreamData reads streams at or above the mini cutoff from it
    /// directly.
    /// </summary>
    internal Stream Stream;
    internal bool IsLoaded;
    internal readonly bool IsValid;

    public CompoundFileReader(BinaryDocumentReader documentReader, Stream stream)
    {
        this.documentReader = documentReader;
        this.Stream = stream;
        BinaryReader reader = new BinaryReader(stream);
        ArrayList difat;
        this.IsValid = this.ReadHeader(reader, out difat);
        if (this.IsValid)
        {
            this.ReadDifat(reader, difat);
            this.ReadFat(reader, difat);
            this.ReadDirectory(reader);
            this.ReadMiniFat(reader);
            this.ReadMiniStream(reader);
        }
    }

    /// <summary>
    /// Sector sizes are stored as powers of two, so a stored 9 gives 512-byte sectors and 6 gives
    /// 64-byte mini sectors. The header also carries the first 109 DIFAT entries, which seed the
    /// list that ReadDifat extends.
    /// </summary>
    private bool ReadHeader(BinaryReader reader, out ArrayList difat)
    {
        byte[] signature = reader.ReadBytes(8);
        for (int i = 0; i < 8; i++)
        {
            if (signature[i] != CompoundFile.Signature[i])
            {
                difat = null;
                return false;
            }
        }

        this.documentReader.SetBlock16(reader.ReadBytes(16));
        this.documentReader.versionCode = reader.ReadUInt16();
        this.documentReader.subVersion = reader.ReadUInt16();
        reader.ReadUInt16();
        this.SectorSize = 1 << reader.ReadUInt16();
        this.MiniSectorSize = 1 << reader.ReadUInt16();
        this.documentReader.SetBlock10(reader.ReadBytes(10));
        this.FatSectorCount = reader.ReadInt32();
        this.FirstDirectorySector = reader.ReadInt32();
        this.documentReader.SetBlock4(reader.ReadBytes(4));
        this.MiniStreamCutoff = reader.ReadInt32();
        this.FirstMiniFatSector = reader.ReadInt32();
        this.MiniFatSectorCount = reader.ReadInt32();
        this.FirstDifatSector = reader.ReadInt32();
        this.DifatSectorCount = reader.ReadInt32();
        difat = new ArrayList();
        for (int i = 0; i < 109; i++)
        {
            difat.Add(reader.ReadInt32());
        }

        return true;
    }

    /// <summary>
    /// Each DIFAT sector holds SectorSize / 4 - 1 entries (127 for 512-byte sectors) followed by
    /// the number of the next DIFAT sector, which the loop header reads right after the entries; a
    /// negative number ends the chain. Counting visited sectors against the number of sectors the
    /// stream can hold stops a looping chain with an InvalidDataException.
    /// </summary>
    private void ReadDifat(BinaryReader reader, ArrayList difat)
    {
        int entriesPerSector = this.SectorSize / 4 - 1;
        long maxSectors = reader.BaseStream.Length / this.SectorSize;
        long visited = 0;
        for (int sector = this.FirstDifatSector; sector >= 0; sector = reader.ReadInt32())
        {
            if (++visited > maxSectors)
            {
                throw new InvalidDataException(ResourceStrings.GetString(-1865302868));
            }
            this.SeekToSector(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                difat.Add(reader.ReadInt32());
            }
        }
    }

    private void SeekToSector(Stream stream, int sector, bool mini)
    {
        stream.Seek(this.GetSectorOffset(sector, mini), SeekOrigin.Begin);
    }

    /// <summary>
    /// Main sectors are shifted by one sector because the header fills the first one: with 512-byte
    /// sectors, sector 0 starts at 512 and sector 3 at 2048. Mini sectors are offsets inside the
    /// mini stream, so mini sector 3 starts at 192. The long casts keep large sector numbers from
    /// overflowing int.
    /// </summary>
    private long GetSectorOffset(int sector, bool mini)
    {
        if (mini)
        {
            return (long)sector * this.MiniSectorSize;
        }
        return (long)this.SectorSize + (long)sector * this.SectorSize;
    }

    /// <summary>
    /// Appends each FAT sector's SectorSize / 4 links in DIFAT order and stops at the first
    /// negative DIFAT entry.
    /// </summary>
    private void ReadFat(BinaryReader reader, ArrayList difat)
    {
        int i;
        int entriesPerSector = this.SectorSize / 4;
        this.Fat = new ArrayList();
        foreach (int sector in difat)
        {
            if (sector < 0)
            {
                return;
            }
            this.SeekToSector(reader.BaseStream, sector, false);
            for (i = 0; i < entriesPerSector; i++)
            {
                this.Fat.Add(reader.ReadInt32());
            }
        }

    }

    /// <summary>
    /// Follows links from sector until a negative end marker, e.g. table [1, 2, -2] from 0 gives
    /// [0, 1, 2]. A link past the table, a self-link, or a chain longer than the table, which means
    /// a cycle, throws InvalidDataException.
    /// </summary>
    private static int[] GetChain(IList table, int sector)
    {
        ArrayList chain = new ArrayList();
        while (sector >= 0)
        {
            if (sector >= table.Count || chain.Count >= table.Count || sector == (int)table[sector])
            {
                throw new InvalidDataException(ResourceStrings.GetString(-1865302868));
            }
            chain.Add(sector);
            sector = (int)table[sector];
        }
        return (int[])chain.ToArray(typeof(int));
    }

    /// <summary>
    /// Directory entries are 128 bytes, so a 512-byte sector holds 4. All entries are read before
    /// linking so that sibling and child numbers can refer to any of them.
    /// </summary>
    private void ReadDirectory(BinaryReader reader)
    {
        int i;
        int entriesPerSector = this.SectorSize / 128;
        ArrayList entries = new ArrayList();
        foreach (int sector in CompoundFileReader.GetChain(this.Fat, this.FirstDirectorySector))
        {
            this.SeekToSector(reader.BaseStream, sector, false);
            for (i = 0; i < entriesPerSector; i++)
            {
                entries.Add(this.ReadDirectoryEntry(reader));
            }
        }

        // Iterates over a snapshot because AddChildren nulls the entries it attaches in the live
        // list; the snapshot still reaches nested storages whose slots were nulled, so their
        // children get attached too.
        foreach (CompoundFile.DirectoryEntry entry in entries.ToArray())
        {
            if (entry != null && entry.Item != null && entry.Child != -1)
            {
                Storage storage = entry.Item as Storage;
                if (storage != null)
                {
                    CompoundFileReader.AddChildren(storage, entries, entry.Child);
                }
            }
        }
    }

    private void ReadMiniFat(BinaryReader reader)
    {
        int i;
        int entriesPerSector = this.SectorSize / 4;
        this.MiniFat = new ArrayList();
        foreach (int sector in CompoundFileReader.GetChain(this.Fat, this.FirstMiniFatSector))
        {
            this.SeekToSector(reader.BaseStream, sector, false);
            for (i = 0; i < entriesPerSector; i++)
            {
                this.MiniFat.Add(reader.ReadInt32());
            }
        }
    }

    private void ReadMiniStream(BinaryReader reader)
    {
        this.MiniStream = new MemoryStream(this.ReadChain(this.MiniStreamLength, this.MiniStreamStart, false, this.SectorSize, reader.BaseStream, this.Fat));
    }

    /// <summary>
    /// Walks the sibling tree in order (left subtree, node, right subtree) with an explicit stack
    /// and adds each item to storage. Nulling a visited slot makes each entry attach once and ends
    /// the walk on a link that points back, and out-of-range or empty indexes count as no sibling.
    /// </summary>
    private static void AddChildren(Storage storage, ArrayList entries, int index)
    {
        Stack<CompoundFile.DirectoryEntry> pending = new Stack<CompoundFile.DirectoryEntry>();
        int current = index;
        while (true)
        {
            while (current >= 0 && current < entries.Count && entries[current] != null)
            {
                CompoundFile.DirectoryEntry entry = (CompoundFile.DirectoryEntry)entries[current];
                entries[current] = null;
                pending.Push(entry);
                current = entry.LeftSibling;
            }
            if (pending.Count == 0)
            {
                return;
            }
            CompoundFile.DirectoryEntry next = pending.Pop();
            storage.AddItem(next.Item);
            current = next.RightSibling;
        }
    }

    /// <summary>
    /// Always consumes 128 bytes: 64 for the name, then length, type, color, three links, class id,
    /// state bits, two timestamps, start sector, size and high size. The name is up to 32 UTF-16
    /// units cut at the first NUL, and type 0 returns null.
    /// </summary>
    private CompoundFile.DirectoryEntry ReadDirectoryEntry(BinaryReader reader)
    {
        int length;
        StorageItem2 item;
        CompoundFile.DirectoryEntry entry = null;
        char[] nameChars = new char[32];
        for (length = 0; length < 32; length++)
        {
            nameChars[length] = (char)reader.ReadUInt16();
        }

        for (length = 0; length < 32; length++)
        {
            if (nameChars[length] == '\0')
            {
                break;
            }
        }

        string name = new string(nameChars, 0, length);
        reader.ReadUInt16();
        CompoundFile.EntryKind kind = (CompoundFile.EntryKind)reader.ReadByte();
        reader.ReadByte();
        int startSector, size;
        int leftSibling = reader.ReadInt32();
        int rightSibling = reader.ReadInt32();
        int child = reader.ReadInt32();
        byte[] classId = reader.ReadBytes(16);
        byte[] stateBits = reader.ReadBytes(4);
        byte[] creationTime = reader.ReadBytes(8);
        byte[] modifiedTime = reader.ReadBytes(8);
        startSector = reader.ReadInt32();
        size = reader.ReadInt32();
        byte[] sizeHigh = reader.ReadBytes(4);

        if (kind != 0)
        {
            entry = new CompoundFile.DirectoryEntry();
            entry.LeftSibling = leftSibling;
            entry.RightSibling = rightSibling;
            entry.Child = child;
            switch (kind)
            {
                // The root entry's start sector and size describe the mini stream, which
                // ReadMiniStream loads afterwards.
                case CompoundFile.EntryKind.RootStorage:
                    this.MiniStreamLength = size;
                    this.MiniStreamStart = startSector;
                    this.documentReader.issues = new Storage(name);
                    item = this.documentReader.issues;
                    break;
                case CompoundFile.EntryKind.UserStorage:
                    item = new Storage(name);
                    break;
                case CompoundFile.EntryKind.UserStream:
                    item = new DeferredContent(name, size, startSector, this);
                    break;
                default:
                    item = null;
                    break;
            }

            item.SetClassId(classId);
            item.SetStateBits(stateBits);
            item.SetCreationTime(creationTime);
            item.SetModifiedTime(modifiedTime);
            item.SetSizeHigh(sizeHigh);
            entry.Item = item;
        }

        return entry;
    }

    /// <summary>
    /// Streams shorter than MiniStreamCutoff live in the mini stream and are chained through
    /// MiniFat; larger ones are read from Stream through Fat.
    /// </summary>
    internal byte[] GetStreamData(DeferredContent content)
    {
        if (content.GetLength() < this.MiniStreamCutoff)
        {
            return this.ReadChain(content.GetLength(), content.Offset, true, this.MiniSectorSize, this.MiniStream, this.MiniFat);
        }
        return this.ReadChain(content.GetLength(), content.Offset, false, this.SectorSize, this.Stream, this.Fat);
    }

    /// <summary>
    /// The length must be non-negative and fit in the chain, checked in long arithmetic. Each
    /// sector supplies up to sectorSize bytes and the last only the rest: 1000 bytes over 512-byte
    /// sectors reads 512 and then 488.
    /// </summary>
    private byte[] ReadChain(int length, int startSector, bool mini, int sectorSize, Stream stream, ArrayList table)
    {
        int offset, count;
        int[] chain = CompoundFileReader.GetChain(table, startSector);
        if (length < 0 || length > (long)chain.Length * sectorSize)
        {
            throw new InvalidDataException(ResourceStrings.GetString(-1865302868));
        }
        byte[] data = new byte[length];
        offset = 0;
        foreach (int sector in chain)
        {
            this.SeekToSector(stream, sector, mini);
            if (offset + sectorSize > length)
            {
                count = length - offset;
            }
            else
            {
                count = sectorSize;
            }
            stream.Read(data, offset, count);
            offset += count;
        }
        return data;
    }
}
