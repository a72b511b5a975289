/*
 * Holds one directory record and converts it to and from a binary layout: an id, a kind, a start
 * sector, a class id, three timestamps and optional children. Accept reads the fields in order
 * from a BinaryDataReader, hands any children to DirectoryChildren to read, and reads the class id
 * and timestamps only for Link entries. Visit writes the record to a PaddedStringWriter and lets
 * the children write themselves. It back-patches their byte length, then adds the class id and
 * timestamp block for every kind except File.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class DirectoryEntry : IStyleVisitor
{
    private uint entryId;
    private EntryKind entryKind;
    private uint startSector;
    private System.Guid classId;
    private System.DateTime createdTime;
    private System.DateTime modifiedTime;
    private System.DateTime accessedTime;
    /// <summary>
    /// Null unless set, or unless Accept creates it from a positive child count; while it is null,
    /// Visit writes no child block.
    /// </summary>
    private DirectoryChildren children;
    public DirectoryEntry()
    {
    }
    public uint GetEntryId()
    {
        return entryId;
    }
    public void SetEntryId(uint value)
    {
        entryId = value;
    }
    public EntryKind GetEntryKind()
    {
        return entryKind;
    }
    public void SetEntryKind(EntryKind value)
    {
        entryKind = value;
    }
    public uint GetStartSector()
    {
        return startSector;
    }
    public void SetStartSector(uint value)
    {
        startSector = value;
    }
    public System.Guid GetClassId()
    {
        return classId;
    }
    public void SetClassId(System.Guid value)
    {
        classId = value;
    }
    public System.DateTime GetCreatedTime()
    {
        return createdTime;
    }
    public void SetCreatedTime(System.DateTime value)
    {
        createdTime = value;
    }
    public System.DateTime GetModifiedTime()
    {
        return modifiedTime;
    }
    public void SetModifiedTime(System.DateTime value)
    {
        modifiedTime = value;
    }
    public System.DateTime GetAccessedTime()
    {
        return accessedTime;
    }
    public void SetAccessedTime(System.DateTime value)
    {
        accessedTime = value;
    }
    public DirectoryChildren GetChildren()
    {
        return children;
    }
    public void SetChildren(DirectoryChildren value)
    {
        children = value;
    }
    public void Accept(BinaryDataReader reader)
    {
        SetEntryId(reader.ReadUInt32());
        // Values 0 and 4096 give File, and 1 and 4097 give Link. Any other value leaves the kind
        // as it was, which on a new entry is EntryKind's default.
        uint kind = reader.ReadUInt32();
        switch (kind)
        {
            case 0:
            case 4096:
                SetEntryKind(EntryKind.File);
                break;
            case 1:
            case 4097:
                SetEntryKind(EntryKind.Link);
                break;
        }
        SetStartSector(reader.ReadUInt32());
        reader.ReadUInt32();
        // The field is read unsigned and cast to int, so a value above int.MaxValue turns negative
        // and, like zero, creates no children.
        int childCount = (int)reader.ReadUInt32();
        if (childCount > 0)
        {
            SetChildren(new DirectoryChildren(childCount));
            GetChildren().Accept(reader);
        }
        // Only Link entries carry the trailing block of class id and timestamps; the bare 32-bit
        // reads step over fields that are not kept.
        if (GetEntryKind() == EntryKind.Link)
        {
            reader.ReadUInt32();
            reader.ReadUInt32();
            reader.ReadUInt32();
            SetClassId(reader.ReadGuid());
            reader.ReadUInt32();
            reader.ReadUInt32();

            // The four bytes are reversed before BitConverter.ToInt32, which reads in the
            // platform's byte order. The Int32 is widened to a file time, and a negative result
            // makes DateTime.FromFileTime throw ArgumentOutOfRangeException.
            byte[] created = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>(reader.ReadBytes(4))));
            SetCreatedTime(System.DateTime.FromFileTime(System.BitConverter.ToInt32(created, 0)));

            byte[] modified = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>(reader.ReadBytes(4))));
            SetModifiedTime(System.DateTime.FromFileTime(System.BitConverter.ToInt32(modified, 0)));

            byte[] accessed = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Reverse<byte>(System.Linq.Enumerable.AsEnumerable<byte>(reader.ReadBytes(4))));
            SetAccessedTime(System.DateTime.FromFileTime(System.BitConverter.ToInt32(accessed, 0)));
        }
    }
    public void Visit(PaddedStringWriter writer)
    {
        writer.Write(33554433);
        // Link is written as 1 and File as 0, both values that Accept maps back; any other kind is
        // written as 8, which Accept does not map.
        switch (GetEntryKind())
        {
            case EntryKind.Link:
                writer.Write(1);
                break;
            case EntryKind.File:
                writer.Write(0);
                break;
            default:
                writer.Write(8);
                break;
        }
        writer.Write(GetStartSector());
        // The second zero sits directly before the children, so it is the 4-byte slot that the
        // back-patch below overwrites; without children it stays zero.
        writer.Write(0);
        writer.Write(0);

        if (GetChildren() != null)
        {
            // The length is back-patched: the stream seeks 4 bytes before the children, writes
            // childrenEnd - childrenStart there, then returns to the end. The length is written as
            // an int so that it fills exactly the 4-byte placeholder.
            long childrenStart = writer.BaseStream.Position;
            GetChildren().Visit(writer);
            long childrenEnd = writer.BaseStream.Position;
            writer.BaseStream.Position = childrenStart - 4;
            writer.Write((int)(childrenEnd - childrenStart));
            writer.BaseStream.Position = childrenEnd;
        }

        // File entries end after the children; Link and every other kind go on to the trailing
        // block.
        if (GetEntryKind() == EntryKind.File)
        {
            return;
        }

        writer.Write(0);
        writer.Write(0);
        writer.Write(-1);
        writer.Write(GetClassId().ToByteArray());
        writer.Write(0);
        writer.Write(0);
        // ToFileTime gives a 64-bit value, and only its low 32 bits are written for each
        // timestamp.
        writer.Write((uint)GetCreatedTime().ToFileTime());
        writer.Write((uint)GetModifiedTime().ToFileTime());
        writer.Write((uint)GetAccessedTime().ToFileTime());
    }
}
