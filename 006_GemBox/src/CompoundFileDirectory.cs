/*
 * Loads every directory entry of a compound file into memory once, at construction, and then
 * answers name, id and stream queries from that list. The constructor stores the FAT reader,
 * header and stream, then builds the chain of sectors holding the directory and walks the entry
 * tree starting from entry 0. Each entry is located by its index at 128 bytes per entry across
 * that chain and read into a HeaderRecord2. Entries are appended in visit order, which is also the
 * order every name list returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class CompoundFileDirectory
{
    private FatReader fatReader;
    private CompoundFileHeader fileHeader;
    private RenderOptions dataStream;
    private List<uint> sectorChain;
    private List<HeaderRecord2> entries = new List<HeaderRecord2>();

    internal CompoundFileDirectory( FatReader reader,  CompoundFileHeader header,  RenderOptions stream)
    {
        fatReader = reader;
        fileHeader = header;
        dataStream = stream;
        ReadSectorChain(fileHeader.mur());
    }

    private  void ReadSectorChain(uint dintFATSect)
    {
        // When the header gives a directory sector count, it is passed to acvd. Otherwise the
        // count is derived as the stream length divided by the sector size mui(), rounded up, and
        // acvd also gets a true flag.
        if (fileHeader.mun() > 0)
        {
            sectorChain = fatReader.acvd(dintFATSect, fileHeader.mun(), ResourceStrings.GetString(-1865396269));
        }
        else
        {
            sectorChain = fatReader.acvd(dintFATSect, (ulong)Math.Ceiling((double)dataStream.__ndff926ba12f9b3133e96b610() / fileHeader.mui()),
                            ResourceStrings.GetString(-1865396269), true);
        }

        // Read from root directory
        ReadEntry(0, string.Empty);
    }

    private  void ReadEntry(uint id, string TreeStack)
    {
        // An explicit stack replaces recursion, so a deep entry tree does not grow the call stack.
        var pending = new Stack<KeyValuePair<uint, string>>();
        pending.Push(new KeyValuePair<uint, string>(id, TreeStack));

        while (pending.Count > 0)
        {
            var current = pending.Pop();
            uint currentId = current.Key;
            string currentPath = current.Value;

            var binTemp = LoadEntry(currentId, currentPath);

            uint intLeft = (binTemp).GetAttributes();
            uint intRight = (binTemp).GetRawSize();
            uint intChild = (binTemp).GetBaseValue();

            // Meeting an id a second time throws, which also stops a link cycle from looping
            // forever.
            if (entries.Exists(entry => entry.GetId() == binTemp.GetId()))
            {
                throw new DuplicateEntryException(ResourceStrings.GetString(-1865396285));
            }

            entries.Add(binTemp);

            // Pushed in reverse so that left, right and child are visited in that order.
            if (intChild != uint.MaxValue)
            {
                // A child's path is the parent's path plus the parent's name plus a separator read
                // from resources. The root, id 0, adds no name, so its direct children get only
                // the separator. uint.MaxValue marks a missing link.
                pending.Push(new KeyValuePair<uint, string>(intChild,
                    currentPath + (currentId == 0 ? string.Empty : binTemp.GetName()) + ResourceStrings.GetString(-1865222459)));
            }

            if (intRight != uint.MaxValue)
            {
                pending.Push(new KeyValuePair<uint, string>(intRight, currentPath));
            }

            if (intLeft != uint.MaxValue)
            {
                pending.Push(new KeyValuePair<uint, string>(intLeft, currentPath));
            }
        }
    }

    private HeaderRecord2 LoadEntry(uint SectorNumber,  string TreeStack)
    {
        SeekToEntry(SectorNumber);
        return new HeaderRecord2(fileHeader, dataStream, SectorNumber, TreeStack);
    }

    private  void SeekToEntry(uint sector)
    {
        // Entries are 128 bytes, so the entry's byte position divided by the sector size mui()
        // picks the chain slot, and the remainder is the offset inside that sector. With 512-byte
        // sectors, entry 5 sits at byte 640: slot 1, offset 128. A uint product that turns
        // negative when cast to int is rejected by the range check.
        int intFatArrayIndex = (int)(sector * 128) / fileHeader.mui();

        if (intFatArrayIndex < 0 || intFatArrayIndex >= sectorChain.Count)
        {
            throw new ArgumentOutOfRangeException();
        }

        // LoadEntry relies on this seek happening before HeaderRecord2 reads from dataStream.
        dataStream.adlg(sectorChain[intFatArrayIndex], sector * 128 % fileHeader.mui());
    }

    internal HeaderRecord2 FindEntryByName( string strName)
    {
        // An empty name gives null. A leading backslash matches the qualified name, otherwise the
        // plain name is matched, and only the first match in visit order is returned.
        while (strName.Length < 1)
        {
            return null;
        }

        return (strName[0] == '\\')
            ? entries.Find(entry => entry.GetQualifiedName() == strName)
            : entries.Find(entry => entry.GetName() == strName);
    }

    internal HeaderRecord2 FindEntryById( uint id)
    {
        return entries.Find(entry => entry.GetId() == id);
    }

    internal uint GetRootStartSector()
    {
        // Entry 0 is the root; both root getters throw DocumentParseException when it was not
        // loaded.
        HeaderRecord2 itrTemp = FindEntryById(0);
        if (itrTemp == null)
        {
            throw new DocumentParseException(ResourceStrings.GetString(-1865239248));
        }

        return (itrTemp).GetChecksum();
    }

    internal ulong GetRootSize()
    {
        HeaderRecord2 itrTemp = FindEntryById(0);
        if (itrTemp == null)
        {
            throw new DocumentParseException(ResourceStrings.GetString(-1865239248));
        }

        return (itrTemp).GetTimestamp();
    }

    internal  ReadOnlyCollection<string> GetEntryNames()
    {
        var TreeList = new List<string>();
        foreach (var itrTemp in entries)
        {
            TreeList.Add((itrTemp).GetName());
        }

        return new ReadOnlyCollection<string>(TreeList);
    }

    internal  ReadOnlyCollection<string> GetEntryRawNames()
    {
        var TreeList = new List<string>();
        foreach (var itrTemp in entries)
        {
            TreeList.Add((itrTemp).GetQualifiedName());
        }

        return new ReadOnlyCollection<string>(TreeList);
    }

    internal  ReadOnlyCollection<string> GetStreamNames()
    {
        var TreeList = new List<string>();
        foreach (var itrTemp in entries)
        {
            // Only entries of kind STGTY_STREAM are listed.
            if ((itrTemp).GetKind() == StorageType.STGTY_STREAM)
            {
                TreeList.Add((itrTemp).GetName());
            }
        }

        return new ReadOnlyCollection<string>(TreeList);
    }

    internal  ReadOnlyCollection<string> GetStreamRawNames()
    {
        var TreeList = new List<string>();
        foreach (var itrTemp in entries)
        {
            if ((itrTemp).GetKind() == StorageType.STGTY_STREAM)
            {
                TreeList.Add((itrTemp).GetQualifiedName());
            }
        }

        return new ReadOnlyCollection<string>(TreeList);
    }

    internal  ReadOnlyCollection<HeaderRecord2> GetEntries()
    {
        // ReadOnlyCollection wraps the live entries list rather than copying it.
        return new ReadOnlyCollection<HeaderRecord2>(entries);
    }

    internal  ReadOnlyCollection<HeaderRecord2> GetStreamEntries()
    {
        // FindAll builds a new list, so this result is a snapshot of the stream entries.
        return new ReadOnlyCollection<HeaderRecord2>(entries.FindAll(entry => entry.GetKind() == StorageType.STGTY_STREAM));
    }
}
