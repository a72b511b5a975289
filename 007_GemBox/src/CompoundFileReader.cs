/*
 * Parses a compound file (structured storage) from a stream: the 512-byte header, then the sector
 * allocation tables, the directory tree and the mini stream, and later serves the contents of
 * individual streams on request. The constructor runs the steps in a fixed order because each
 * depends on fields filled by the earlier ones: the FAT needs the DIFAT sector list, and the mini
 * stream needs the root entry's start and size found while reading the directory. A wrong
 * signature leaves IsValid false and stops parsing, while broken chains or trees throw
 * InvalidDataException. Stream parts keep a reference to this reader and later call OpenStream,
 * which follows their sector chain.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal sealed class CompoundFileReader : CompoundFileBase
{
    private CompoundFile compoundFile = null;
    internal Stream SourceStream;
    internal bool IsModified = false;
    /// <summary>
    /// False when the signature does not match; in that case no tables are loaded.
    /// </summary>
    internal readonly bool IsValid;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompoundFileReader"/> class.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="stream">The stream.</param>
    public CompoundFileReader(CompoundFile source, Stream stream) : base()
    {
        this.compoundFile = source;
        this.SourceStream = stream;
        BinaryReader reader = new BinaryReader(stream);
        ArrayList difatSectors;
        this.IsValid = this.ReadHeader(reader, out difatSectors);
        if (this.IsValid)
        {
            this.ReadDifat(reader, difatSectors);
            this.ReadFat(reader, difatSectors);
            this.ReadDirectory(reader);
            this.ReadMiniFat(reader);
            this.ReadMiniStream(reader);
        }
    }

    /// <summary>
    /// Reads the file header.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns><c>true</c> if file header is read successfully (without exception at verifying signature), <c>false</c> otherwise.</returns>
    private bool ReadHeader(BinaryReader reader, out ArrayList difatSectors)
    {
        byte[] signature = reader.ReadBytes(8);
        for (int i = 0; i < 8; i++)
        {
            // A short read at the end of the stream yields fewer than eight bytes and counts as a
            // mismatch rather than causing an index error.
            if (i >= signature.Length || signature[i] != CompoundFileBase.Signature[i])
            {
                difatSectors = null;
                return false;
            }
        }
        this.compoundFile.SetClassId(reader.ReadBytes(16));
        this.compoundFile.minorVersion = reader.ReadUInt16();
        this.compoundFile.majorVersion = reader.ReadUInt16();
        reader.ReadUInt16();
        // Sizes are stored as powers of two, so 9 gives 512 and 6 gives 64.
        this.sectorSize = 1 << reader.ReadUInt16();
        this.miniSectorSize = 1 << reader.ReadUInt16();
        this.compoundFile.SetReservedBytes(reader.ReadBytes(10));
        this.miniFatCount = reader.ReadInt32();
        this.miniFatSectorCount = reader.ReadInt32();
        this.compoundFile.SetStateBits(reader.ReadBytes(4));
        this.fatSectorCount = reader.ReadInt32();
        this.difatStart = reader.ReadInt32();
        this.difatSectorCount = reader.ReadInt32();
        this.directoryCount = reader.ReadInt32();
        this.rootEntry = reader.ReadInt32();
        difatSectors = new ArrayList();
        // The header ends with 109 DIFAT entries, bringing the bytes read to 512 in total.
        for (int i = 0; i < 109; i++)
        {
            difatSectors.Add(reader.ReadInt32());
        }
        return true;
    }

    private void ReadDifat(BinaryReader reader, ArrayList difatSectors)
    {
        // The last four bytes of each DIFAT sector hold the link to the next one, so a 512-byte
        // sector carries 127 entries and the link is read by the loop's update step.
        int entriesPerSector = this.sectorSize / 4 - 1;
        long maxSectors = reader.BaseStream.Length / this.sectorSize;
        long visitedSectors = 0;
        for (int sector = this.directoryCount; sector >= 0; sector = reader.ReadInt32())
        {
            // A chain cannot visit more sectors than fit in the stream, so this cap turns a cyclic
            // chain into an exception instead of an endless loop.
            if (++visitedSectors > maxSectors)
            {
                throw new InvalidDataException(StringPool.GetString(-1530272877));
            }
            this.SeekToSector(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                difatSectors.Add(reader.ReadInt32());
            }
        }
    }

    private void SeekToSector(Stream stream, int sector, bool isMini)
    {
        stream.Seek(this.GetSectorOffset(sector, isMini), SeekOrigin.Begin);
    }

    private long GetSectorOffset(int sector, bool isMini)
    {
        if (isMini)
        {
            return (long)sector * this.miniSectorSize;
        }
        // The header occupies the first sector, so regular sector n starts at (n + 1) *
        // sectorSize, for example sector 3 of 512 bytes at 2048; mini sectors are offsets inside
        // the mini stream, for example mini sector 3 of 64 bytes at 192.
        return this.sectorSize + (long)sector * this.sectorSize;
    }

    private void ReadFat(BinaryReader reader, ArrayList difatSectors)
    {
        int i;
        int entriesPerSector = this.sectorSize / 4;
        this.directoryEntries = new ArrayList();
        foreach (int sector in difatSectors)
        {
            // A negative entry marks the end of the used list, so later entries are ignored.
            if (sector < 0)
            {
                return;
            }
            this.SeekToSector(reader.BaseStream, sector, false);
            for (i = 0; i < entriesPerSector; i++)
            {
                this.directoryEntries.Add(reader.ReadInt32());
            }
        }
    }

    /// <summary>
    /// Follows links where table[sector] names the next sector until a negative value ends the
    /// chain; for example, table[2] = 5 and table[5] = -2 give {2, 5}. An index outside the table,
    /// a self-link or a chain longer than the table throws, which stops cycles.
    /// </summary>
    private static int[] GetSectorChain(IList table, int sector)
    {
        ArrayList chain = new ArrayList();
        while (sector >= 0)
        {
            if (sector >= table.Count || chain.Count >= table.Count || sector == (int)table[sector])
            {
                throw new InvalidDataException(StringPool.GetString(-1530272877));
            }
            chain.Add(sector);
            sector = (int)table[sector];
        }
        return (int[])chain.ToArray(typeof(int));
    }

    private void ReadDirectory(BinaryReader reader)
    {
        int entriesPerSector = this.sectorSize / 128;
        ArrayList nodes = new ArrayList();
        foreach (int sector in GetSectorChain(this.directoryEntries, this.miniFatSectorCount))
        {
            this.SeekToSector(reader.BaseStream, sector, false);
            for (int i = 0; i < entriesPerSector; i++)
            {
                nodes.Add(this.ReadDirectoryEntry(reader));
            }
        }
        // Children are attached only after every entry is read, because sibling and child indexes
        // may point to entries in later sectors.
        foreach (CompoundFileBase.TreeNode node in nodes)
        {
            if (node != null && node.part != null && node.depth != -1)
            {
                StorageDirectory directory = node.part as StorageDirectory;
                if (directory != null)
                {
                    AddChildren(directory, nodes, node.depth);
                }
            }
        }
    }

    private void ReadMiniFat(BinaryReader reader)
    {
        int i;
        int entriesPerSector = this.sectorSize / 4;
        this.miniStreamEntries = new ArrayList();
        foreach (int sector in GetSectorChain(this.directoryEntries, this.difatStart))
        {
            this.SeekToSector(reader.BaseStream, sector, false);
            for (i = 0; i < entriesPerSector; i++)
            {
                this.miniStreamEntries.Add(reader.ReadInt32());
            }
        }
    }

    private void ReadMiniStream(BinaryReader reader)
    {
        // Uses the root entry's size and start sector, recorded during ReadDirectory, so this must
        // run after it.
        this.miniStream = new MemoryStream(this.ReadStreamData(this.directoryStart, this.miniFatStart, false, this.sectorSize, reader.BaseStream, this.directoryEntries));
    }

    /// <summary>
    /// Walks the sibling tree in order without recursion: startSector holds the left index and
    /// sectorCount the right one, and -1 means none. Each node is added after its left subtree and
    /// before its right one. The visited set rejects indexes that repeat or fall outside the list,
    /// and a null (unused) entry ends the descent.
    /// </summary>
    private static void AddChildren(StorageDirectory directory, ArrayList nodes, int index)
    {
        HashSet<int> visited = new HashSet<int>();
        Stack<CompoundFileBase.TreeNode> pending = new Stack<CompoundFileBase.TreeNode>();
        CompoundFileBase.TreeNode node;
        int current = index;
        while (true)
        {
            while (current != -1)
            {
                if (current < 0 || current >= nodes.Count || !visited.Add(current))
                {
                    throw new InvalidDataException(StringPool.GetString(-1530272877));
                }
                node = (CompoundFileBase.TreeNode)nodes[current];
                if (node == null)
                {
                    break;
                }
                pending.Push(node);
                current = node.startSector;
            }
            if (pending.Count == 0)
            {
                break;
            }
            node = pending.Pop();
            directory.AddEntry(node.part);
            current = node.sectorCount;
        }
    }

    private CompoundFileBase.TreeNode ReadDirectoryEntry(BinaryReader reader)
    {
        int length;
        ContentPartBase part;
        CompoundFileBase.TreeNode node = null;
        char[] nameChars = new char[32];
        for (length = 0; length < 32; length++)
        {
            nameChars[length] = (char)reader.ReadUInt16();
        }
        // The name is 32 UTF-16 units and ends at the first zero unit, or uses all 32 if there is
        // none.
        for (length = 0; length < 32; length++)
        {
            if (nameChars[length] == 0)
            {
                break;
            }
        }
        string name = new string(nameChars, 0, length);
        reader.ReadUInt16();
        CompoundFileBase.EntryType type = (CompoundFileBase.EntryType)reader.ReadByte();
        reader.ReadByte();
        int startSector;
        int size;
        int left = reader.ReadInt32();
        int right = reader.ReadInt32();
        int child = reader.ReadInt32();
        byte[] classId = reader.ReadBytes(16);
        byte[] stateBits = reader.ReadBytes(4);
        byte[] creationTime = reader.ReadBytes(8);
        byte[] modifiedTime = reader.ReadBytes(8);
        startSector = reader.ReadInt32();
        size = reader.ReadInt32();
        byte[] sizeHigh = reader.ReadBytes(4);
        // Unused entries (type 0) return null, but their 128 bytes are still consumed so the next
        // entry stays aligned.
        if (type != 0)
        {
            node = new CompoundFileBase.TreeNode();
            // TreeNode fields are reused for the directory links: left sibling, right sibling and
            // child index.
            node.startSector = left;
            node.sectorCount = right;
            node.depth = child;
            switch (type)
            {
                case CompoundFileBase.EntryType.RootStorage:
                    // The root entry describes the mini stream: its size and start sector are kept
                    // for ReadMiniStream.
                    this.directoryStart = size;
                    this.miniFatStart = startSector;
                    this.compoundFile.root = new StorageDirectory(name);
                    part = this.compoundFile.root;
                    break;
                case CompoundFileBase.EntryType.UserStorage:
                    part = new StorageDirectory(name);
                    break;
                case CompoundFileBase.EntryType.UserStream:
                    part = new MimePartBase(name, size, startSector, this);
                    break;
                default:
                    part = null;
                    break;
            }
            part.SetClassId(classId);
            part.SetStateBits(stateBits);
            part.SetCreationTime(creationTime);
            part.SetModifiedTime(modifiedTime);
            part.SetSizeHigh(sizeHigh);
            node.part = part;
        }
        return node;
    }

    internal byte[] OpenStream(MimePartBase part)
    {
        // Parts shorter than the header value held in fatSectorCount are read from the in-memory
        // mini stream through the mini table and mini sectors; others come from the source stream
        // through directoryEntries.
        if (part.GetLength() < this.fatSectorCount)
        {
            return this.ReadStreamData(part.GetLength(), part.ChunkSize, true, this.miniSectorSize, this.miniStream, this.miniStreamEntries);
        }
        return this.ReadStreamData(part.GetLength(), part.ChunkSize, false, this.sectorSize, this.SourceStream, this.directoryEntries);
    }

    private byte[] ReadStreamData(int length, int startSector, bool isMini, int sectorLength, Stream stream, ArrayList table)
    {
        int offset, count;
        if (length < 0 || length > stream.Length)
        {
            throw new InvalidDataException(StringPool.GetString(-1530272877));
        }
        byte[] data = new byte[length];
        offset = 0;
        foreach (int sector in GetSectorChain(table, startSector))
        {
            this.SeekToSector(stream, sector, isMini);
            // Every sector is read whole except the last, which is cut to the remaining length;
            // for example, 1300 bytes over 512-byte sectors are read as 512, 512 and 276. Sectors
            // beyond the length read zero bytes, and a short chain leaves the tail zero.
            if (offset + sectorLength > length)
            {
                count = length - offset;
            }
            else
            {
                count = sectorLength;
            }
            stream.Read(data, offset, count);
            offset += count;
        }
        return data;
    }
}
