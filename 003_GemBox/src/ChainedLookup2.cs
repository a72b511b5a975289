/*
 * Provides a lookup keyed by byte segments that falls back through a chain of parent tables, a
 * writer for one graphics-state content operator, and a writer that lays out a compound (OLE)
 * file. The compound writer works in two passes. The constructor walks the document tree once to
 * give every node a directory slot and every stream a sector chain, and it builds the mini-sector
 * table, the FAT list and the in-memory mini stream. Save then walks the tree again and writes the
 * header, large streams, mini table, mini stream, directory, FAT and DIFAT in the same order their
 * sectors were allocated. The sector numbers stored in the header and the directory are only
 * correct if both passes agree on that order.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

/// <summary>
/// Looks a key up in its own dictionary first and then in the parents that CreateParent produces,
/// so a key defined here shadows the same key further up the chain.
/// </summary>
internal abstract class ChainedLookup2<T> : SegmentLookupTable
{
    /// <summary>
    /// Holds only this level's entries, so GetCount counts these and not the parents' entries.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] internal readonly IDictionary<ByteSegment, T> items;

    /// <summary>
    /// A null result ends the chain. TryGetItem, GetParent2 and GetParentTable call this again on
    /// each use instead of caching the result.
    /// </summary>
    protected abstract ChainedLookup2<T> CreateParent();

    protected ChainedLookup2(ByteRange[] ranges, IDictionary<ByteSegment, T> items)
        :
        base(ranges)
    {
        this.items = items;
    }

    public ChainedLookup2<T> GetParent2()
    {
        return this.CreateParent();
    }

    protected sealed override SegmentLookupTable GetParentTable()
    {
        return this.CreateParent();
    }

    internal int GetCount()
    {
        return this.items.Count;
    }

    /// <summary>
    /// Recurses up one parent per call until the key is found or CreateParent returns null; in that
    /// case it returns false with value set to default.
    /// </summary>
    public bool TryGetItem(in ByteSegment key, out T value)
    {
        if (this.items.TryGetValue(key, out value))
        {
            return true;
        }
        ChainedLookup2<T> parent = this.CreateParent();
        if (parent != null)
        {
            return parent.TryGetItem(in key, out value);
        }
        value = default(T);
        return false;
    }
}

/// <summary>
/// Describes the set-line-cap operator of the general graphics-state category; it has no fields, so
/// all of its answers are constant.
/// </summary>
internal sealed class GraphicsStateOperator : IContentWriter
{
    public GraphicsStateOperator()
    {
    }

    public ContentOperator GetOperator()
    {
        return ContentOperator.SetLineCap;
    }

    public PdfOperatorCategory GetGlyphSource()
    {
        return PdfOperatorCategory.GeneralGraphicsState;
    }

    public int GetOffset()
    {
        return 0x87;
    }

    /// <summary>
    /// Expects operands[0] to be a CachedNumber and writes it as an int; any other operand type
    /// throws InvalidCastException, and further operands are ignored.
    /// </summary>
    public void WriteEntry(OperandList operands, OperandWriter writer)
    {
        writer.WriteInt(((CachedNumber)operands[0]).GetInt());
    }

    /// <summary>
    /// Parsing is handed to OperatorFactory, with this instance as the operator description.
    /// </summary>
    public OperatorResult ReadEntry(OperandList operands)
    {
        return OperatorFactory.Create(this, operands);
    }
}

/// <summary>
/// fatSectors and difatSectors hold int next-sector links ending in -2, and the index of an item is
/// its sector number; here difatSectors collects the chains of 64-byte mini sectors.
/// </summary>
internal sealed class CompoundFileWriter : CompoundDocumentBase
{
    /// <summary>
    /// Directory entries in slot order: index 0 is the root, then the nodes in visit order; sibling
    /// and child links store these indexes, and -1 means no link.
    /// </summary>
    private System.Collections.ArrayList entries = new System.Collections.ArrayList();
    private CompoundDocument document;
    private Stream output;

    public CompoundFileWriter(CompoundDocument document, Stream output)
    {
        // Fixes 512-byte sectors, 64-byte mini sectors and a 4096-byte cutoff below which streams
        // go into the mini stream; BuildTables reads these values, so they must be set before it
        // runs.
        this.sectorSize = 0x200;
        this.miniSectorSize = 0x40;
        this.miniStreamCutoff = 0x1000;
        this.fatSectors = new System.Collections.ArrayList();
        this.difatSectors = new System.Collections.ArrayList();
        // Accumulates the mini stream in memory; its final length decides how many regular sectors
        // the mini stream takes.
        this.stream = new MemoryStream();
        this.document = document;
        this.output = output;
        this.BuildTables();
    }

    /// <summary>
    /// Writes in the order BuildTables allocated sectors: large-stream chains (assigned during the
    /// visit), mini table, mini stream, directory, FAT sectors, then DIFAT sectors. Reordering
    /// either side shifts every recorded sector number.
    /// </summary>
    public void Save()
    {
        BinaryWriter writer = new BinaryWriter(this.output);
        this.WriteHeader(writer);
        // Relies on Visit reaching the stream nodes in the same order as the visit in BuildTables,
        // because each large stream's chain was assigned in that order.
        this.document.GetRootStorage().Visit(new NodeHandler(this.WriteLargeStream));
        // fatCount holds the mini stream's byte length, so the mini table and the mini stream are
        // skipped together when no small stream had data.
        if (this.fatCount > 0)
        {
            this.WriteTable(writer, this.difatSectors);
            this.WriteMiniStream();
        }
        this.WriteDirectory(writer);
        this.WriteTable(writer, this.fatSectors);
        this.WriteDifat(writer);
    }

    /// <summary>
    /// Called once from the constructor; after it runs, every value that WriteHeader and
    /// WriteDirectoryEntry write is fixed.
    /// </summary>
    private void BuildTables()
    {
        // The root is entry 0 and is handed to Visit as the state object from which AddEntry reads
        // each node's parent.
        SectorInfo root = new SectorInfo();
        root.entry = this.document.GetRootStorage();
        root.leftSibling = -1;
        root.rightSibling = -1;
        root.child = -1;
        this.entries.Add(root);
        this.document.GetRootStorage().Visit(new NodeHandler(this.AddEntry), root);
        if (this.difatSectors.Count > 0)
        {
            // Allocates regular sectors for the mini table itself at 4 bytes per link.
            // miniFatCount receives the first of these sectors and miniFatLength the number of
            // sectors added; for example, 200 mini links take 800 bytes, which is two sectors.
            this.miniFatCount = AllocateChain(this.difatSectors.Count * 4, this.fatSectors, this.sectorSize);
            this.miniFatLength = this.fatSectors.Count - this.miniFatCount;
            // The mini stream is stored as an ordinary chain; its first sector and byte length
            // later become the root entry's start and size.
            this.firstDirectorySector = AllocateChain((int) this.stream.Length, this.fatSectors, this.sectorSize);
            this.fatCount = (int) this.stream.Length;
        }
        else
        {
            // With no mini stream, -2 is written as the start sector in both the header and the
            // root entry.
            this.miniFatCount = -2;
            this.miniFatLength = 0;
            this.firstDirectorySector = -2;
            this.fatCount = 0;
        }
        // Each directory entry takes 128 bytes, so four entries fit in one 512-byte sector.
        this.directoryStart = AllocateChain(this.entries.Count * 0x80, this.fatSectors, this.sectorSize);
        // Must run last, because the FAT has to cover every sector allocated above as well as its
        // own sectors.
        this.AllocateFatSectors();
    }

    /// <summary>
    /// Counts the FAT and DIFAT sectors by iterating to a fixed point, because adding FAT sectors
    /// adds entries that may need more FAT. For example, 200 sectors need CeilDiv(200, 128) = 2 FAT
    /// sectors, giving 202 in total; 202 still fits in 2, so the loop stops. The header lists the
    /// first 109 FAT sectors, and each DIFAT sector lists up to 127 more.
    /// </summary>
    private void AllocateFatSectors()
    {
        int entriesPerSector = this.sectorSize / 4;
        int difatEntriesPerSector = entriesPerSector - 1;
        int total = this.fatSectors.Count;
        int previous;
        do
        {
            previous = total;
            this.fatSectorCount = CeilDiv(total, entriesPerSector);
            if (this.fatSectorCount > 0x6d)
            {
                this.difatSectorCount = CeilDiv(this.fatSectorCount - 0x6d, difatEntriesPerSector);
            }
            else
            {
                this.difatSectorCount = 0;
            }
            total = (this.fatSectors.Count + this.fatSectorCount) + this.difatSectorCount;
        }
        while (total > previous);
        // FAT and DIFAT sectors are marked with SectorMarker values instead of chain links and are
        // placed after all data sectors.
        this.fatStart = this.ReserveSectors(this.fatSectorCount, SectorMarker.SAT);
        if (this.difatSectorCount > 0)
        {
            this.difatStart = this.ReserveSectors(this.difatSectorCount, SectorMarker.MSAT);
        }
        else
        {
            this.difatStart = -2;
        }
        // The reserved sectors must bring the table to exactly the size the loop computed;
        // otherwise this throws.
        if (this.fatSectors.Count != total)
        {
            throw new CompoundFileException(StringTable.GetLabel(-535783950));
        }
    }

    /// <summary>
    /// Runs once per node during the constructor's visit: it appends the node's directory entry and
    /// links it into its parent's child tree.
    /// </summary>
    private void AddEntry(NodeEventArgs args)
    {
        SectorInfo info = new SectorInfo();
        info.entry = args.GetNode();
        info.leftSibling = -1;
        info.rightSibling = -1;
        info.child = -1;
        int index = this.entries.Add(info);
        // A small non-empty stream gets a mini-sector chain, and its bytes are appended to the
        // mini stream now; a large stream only gets a regular chain here, and its bytes are
        // written during Save.
        if (args.GetNode() is StreamNode node)
        {
            if (node.GetLength() < this.miniStreamCutoff)
            {
                // An empty stream owns no sectors and keeps start sector -2.
                if (node.GetLength() == 0)
                {
                    node.startSector = -2;
                }
                else
                {
                    node.startSector = AllocateChain(node.GetLength(), this.difatSectors, this.miniSectorSize);
                    WriteStreamData(node, this.stream, this.miniSectorSize);
                }
            }
            else
            {
                node.startSector = AllocateChain(node.GetLength(), this.fatSectors, this.sectorSize);
            }
        }
        else
        {
            // Only storages are stored at their depth, so their children one level down find them
            // as parent.
            args.GetState()[args.GetDepth()] = info;
        }
        // Reads the parent from the state slot one level up; InsertIntoTree then places this entry
        // in the name-ordered tree under the parent's child link.
        SectorInfo parent = (SectorInfo) args.GetState()[args.GetDepth() - 1];
        this.InsertIntoTree(ref parent.child, info.entry.GetLabel(), index);
    }

    /// <summary>
    /// Appends a chain of links to the next index, ending in -2, and returns the index of its first
    /// item. For example, with table.Count 5, length 1000 and unit 512, two units are needed: 6 is
    /// stored at index 5 and -2 at index 6, and 5 is returned. A zero length still appends a single
    /// -2.
    /// </summary>
    private static int AllocateChain(int length, System.Collections.ArrayList table, int unitSize)
    {
        int start = table.Count;
        int sectorCount = CeilDiv(length, unitSize);
        int i = 0;
        while (i < (sectorCount - 1))
        {
            table.Add(table.Count + 1);
            i++;
        }
        table.Add(-2);
        return start;
    }

    /// <summary>
    /// Appends count marker entries to the FAT and returns the first sector number they occupy.
    /// </summary>
    private int ReserveSectors(int count, SectorMarker marker)
    {
        int start = this.fatSectors.Count;
        int i = 0;
        while (i < count)
        {
            this.fatSectors.Add(marker);
            i++;
        }
        return start;
    }

    /// <summary>
    /// Walks down by IsLess to the first empty link (-1) and stores index there. The tree is never
    /// rebalanced, and equal names go to the right.
    /// </summary>
    private void InsertIntoTree(ref int slot, string name, int index)
    {
        if (slot == -1)
        {
            slot = index;
        }
        else
        {
            SectorInfo info = this.entries[slot] as SectorInfo;
            if (IsLess(name, info.entry.GetLabel()))
            {
                this.InsertIntoTree(ref info.leftSibling, name, index);
            }
            else
            {
                this.InsertIntoTree(ref info.rightSibling, name, index);
            }
        }
    }

    /// <summary>
    /// Orders by length first and then by ordinal character codes; for example, "Zz" sorts before
    /// "Abc" because it is shorter.
    /// </summary>
    private static bool IsLess(string first, string second)
    {
        if (first.Length < second.Length)
        {
            return true;
        }
        if (first.Length > second.Length)
        {
            return false;
        }
        return (CultureInfo.InvariantCulture.CompareInfo.Compare(first, second, CompareOptions.Ordinal) < 0);
    }

    /// <summary>
    /// Writes the header fields in the fixed order of the compound file format; the shifts 9 and 6
    /// encode the 512-byte and 64-byte sizes as powers of two.
    /// </summary>
    private void WriteHeader(BinaryWriter writer)
    {
        writer.Write(OleSignature);
        writer.Write(this.document.GetClassId());
        writer.Write(this.document.MinorVersion);
        writer.Write(this.document.MajorVersion);
        writer.Write((ushort) 0xfffe);
        this.sectorSize = 0x200;
        writer.Write((ushort) 9);
        this.miniSectorSize = 0x40;
        writer.Write((ushort) 6);
        writer.Write(this.document.GetReserved());
        writer.Write(this.fatSectorCount);
        writer.Write(this.directoryStart);
        writer.Write(this.document.GetTransactionSignature());
        writer.Write(this.miniStreamCutoff);
        writer.Write(this.miniFatCount);
        writer.Write(this.miniFatLength);
        writer.Write(this.difatStart);
        writer.Write(this.difatSectorCount);
        // The header holds up to 109 FAT sector numbers. FAT sectors are consecutive from
        // fatStart, unused slots get -1, and any beyond 109 are listed by WriteDifat.
        for (int i = 0; i < 0x6d; i++)
        {
            if (i < this.fatSectorCount)
            {
                writer.Write(this.fatStart + i);
            }
            else
            {
                writer.Write(-1);
            }
        }
    }

    /// <summary>
    /// Small streams were already copied into the mini stream, so only streams at or above the
    /// cutoff are written here.
    /// </summary>
    private void WriteLargeStream(NodeEventArgs args)
    {
        if ((args.GetNode() is StreamNode node) && (node.GetLength() >= this.miniStreamCutoff))
        {
            WriteStreamData(node, this.output, this.sectorSize);
        }
    }

    private static void WriteStreamData(StreamNode node, Stream target, int unitSize)
    {
        byte[] buffer = node.GetData();
        WritePadded(buffer, buffer.Length, target, unitSize);
    }

    /// <summary>
    /// Zero-fills up to the next unitSize boundary, so the following data starts at the sector
    /// number that was allocated for it.
    /// </summary>
    private static void WritePadded(byte[] data, int length, Stream target, int unitSize)
    {
        target.Write(data, 0, length);
        int padding = PaddingTo(length, unitSize);
        int i = 0;
        while (i < padding)
        {
            target.WriteByte(0);
            i++;
        }
    }

    /// <summary>
    /// Writes each link as a 4-byte int and fills the rest of the last sector with -1 entries.
    /// </summary>
    private void WriteTable(BinaryWriter writer, System.Collections.ArrayList table)
    {
        foreach (int value in table)
        {
            writer.Write(value);
        }
        int padding = PaddingTo(table.Count * 4, this.sectorSize) / 4;
        for (int i = 0; i < padding; i++)
        {
            writer.Write(-1);
        }
    }

    private void WriteMiniStream()
    {
        WritePadded(this.stream.GetBuffer(), (int) this.stream.Length, this.output, this.sectorSize);
    }

    /// <summary>
    /// Entries are written in list order, so each entry's position matches the indexes used in the
    /// sibling and child links.
    /// </summary>
    private void WriteDirectory(BinaryWriter writer)
    {
        foreach (SectorInfo info in this.entries)
        {
            this.WriteDirectoryEntry(writer, info);
        }
        int padding = PaddingTo(this.entries.Count * 0x80, this.sectorSize);
        for (int i = 0; i < padding; i++)
        {
            writer.Write((byte) 0);
        }
    }

    /// <summary>
    /// The root entry describes the mini stream by its start sector and byte length; storages have
    /// no data; streams use the start sector chosen in AddEntry. Any other node type throws.
    /// </summary>
    private void WriteDirectoryEntry(BinaryWriter writer, SectorInfo info)
    {
        StyleDescriptor entry = info.entry;
        int start;
        int size;
        StorageKind kind;
        if (entry == this.document.RootEntry)
        {
            kind = StorageKind.RootStorage;
            start = this.firstDirectorySector;
            size = this.fatCount;
        }
        else if (entry is StorageNode)
        {
            kind = StorageKind.UserStorage;
            start = 0;
            size = 0;
        }
        else
        {
            if (!(entry is StreamNode))
            {
                throw new CompoundFileException(StringTable.GetLabel(-535784187));
            }
            StreamNode node = (StreamNode) info.entry;
            kind = StorageKind.UserStream;
            start = node.startSector;
            size = node.GetLength();
        }
        string name = entry.GetLabel();
        // Writes the name as UTF-16 code units into a 32-character field and zero-fills the rest;
        // the length field counts bytes including a terminating null, so "Data" gives (4 + 1) * 2
        // = 10.
        foreach (char ch in name)
        {
            writer.Write((ushort) ch);
        }
        int padding = 0x20 - name.Length;
        for (int i = 0; i < padding; i++)
        {
            writer.Write((ushort) 0);
        }
        writer.Write((ushort) ((name.Length + 1) * 2));
        writer.Write((byte) kind);
        writer.Write((byte) 0);
        writer.Write(info.leftSibling);
        writer.Write(info.rightSibling);
        writer.Write(info.child);
        writer.Write(entry.GetSalt());
        writer.Write(entry.GetIv());
        writer.Write(entry.GetHashA());
        writer.Write(entry.GetHashB());
        writer.Write(start);
        writer.Write(size);
        writer.Write(entry.GetTag());
    }

    /// <summary>
    /// Lists the FAT sectors after the first 109, at 127 per DIFAT sector, with each sector's last
    /// slot linking to the next DIFAT sector or holding -2. For example, 300 FAT sectors leave 191:
    /// the first DIFAT sector lists 127 and links on, and the second lists 64, fills 63 slots with
    /// -1 and ends with -2.
    /// </summary>
    private void WriteDifat(BinaryWriter writer)
    {
        int entriesPerSector = (this.sectorSize / 4) - 1;
        int remaining = this.fatSectorCount - 0x6d;
        int sector = this.fatStart + 0x6d;
        for (int i = 0; i < this.difatSectorCount; i++)
        {
            for (int j = 0; j < entriesPerSector; j++)
            {
                if (remaining > 0)
                {
                    writer.Write(sector);
                    sector++;
                    remaining--;
                }
                else
                {
                    writer.Write(-1);
                }
            }
            if (remaining > 0)
            {
                writer.Write((this.difatStart + i) + 1);
            }
            else
            {
                writer.Write(-2);
            }
        }
    }
}
