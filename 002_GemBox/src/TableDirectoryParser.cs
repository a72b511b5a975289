/*
 * Walks a stream of length-prefixed boxes, each read as a length followed by a type, and records
 * where certain boxes' data begins and how long the boxes are. ParseTables first checks three
 * leading values. If they do not match, it accepts only a stream that starts with one 16-bit
 * value, marks the stream not valid and rewinds it. Otherwise ScanForTable must accept the first
 * box, and the loop then visits boxes until the last one. A header-type box must appear once
 * before any recorded box, and the stream is seeked to each box's end. A successful parse
 * guarantees at least one entry for the first-entry getters and ToLongArray.
 */
using System;
using System.Collections.Generic;
using System.IO;

sealed class TableDirectoryParser {
    private IByteStream metafileParameterStream;
    /// <summary>
    /// Parallel lists: index i holds the data position and the box length of the i-th recorded box;
    /// both are null until the first box is recorded.
    /// </summary>
    private List<int> metafileParameterOffsets;
    private List<int> metafileParameterLengths;
    /// <summary>
    /// True once the leading values match; false when the stream took the alternate 16-bit path.
    /// </summary>
    public bool IsValid;

    public TableDirectoryParser(IByteStream raf) {
        metafileParameterStream = raf;
    }

    public long[] ToLongArray() {
        // Widens only the recorded offsets; the lengths are not included, and the method needs a
        // prior ParseTables that recorded entries.
        int n = metafileParameterOffsets.Count;
        long[] l = new long[n];
        for (int i = 0; i < n; i++)
            l[i] = metafileParameterOffsets[i];
        return l;
    }

    public int GetFirstOffset() {
        return metafileParameterOffsets[0];
    }

    public int GetFirstLength() {
        return metafileParameterLengths[0];
    }

    public void ParseTables() {
        int boxType, boxLength;
        long extendedLength = 0L;
        int boxStart;
        bool headerFound = false;
        bool lastBox = false;
        try {
            // The || chain stops at the first mismatch, so the stream position is unknown
            // afterwards, which is why it seeks to 0.
            if (metafileParameterStream.__nad67defa64de1f9b8f057a67() != 12 || metafileParameterStream.__nad67defa64de1f9b8f057a67() != 1783636000 || metafileParameterStream.__nad67defa64de1f9b8f057a67() != 218793738) {
                metafileParameterStream.SetPosition(0);   // Seek to beginning

                // Any other starting value is rejected outright.
                if (metafileParameterStream.ReadInt16() != -177) {
                    throw new InvalidOperationException(ResourceStrings.ResolveString(1898364618));
                }

                IsValid = false;
                // On this path the stream is left at position 0 with no entries recorded.
                metafileParameterStream.SetPosition(0);   // Seek to beginning
                return;
            }

            IsValid = true;
            // The first box after the leading values must pass ScanForTable, or parsing fails.
            if (!ScanForTable())
                throw new InvalidOperationException(ResourceStrings.ResolveString(1898364678));

            while (!lastBox) {
                boxStart = metafileParameterStream.GetPosition();
                boxLength = metafileParameterStream.__nad67defa64de1f9b8f057a67();
                // A box that ends exactly at the stream's end is the last; example: start 100,
                // length 50, stream length 150.
                if (boxStart + boxLength == metafileParameterStream.GetLength())
                    lastBox = true;
                boxType = metafileParameterStream.__nad67defa64de1f9b8f057a67();
                if (boxLength == 0) {
                    /* On the last data block the length can be 0 */
                    lastBox = true;
                    // The length is recounted from the current position, after the length and type
                    // fields, not from boxStart.
                    boxLength = metafileParameterStream.GetLength() - metafileParameterStream.GetPosition();
                } else {
                    // Extended lengths are not supported: the extra field is read, then an
                    // IOException is thrown.
                    if (boxLength == 1) {   // Extended Length Field (between length field and type field)
                        extendedLength = metafileParameterStream.ReadTimestamp();
                        throw new IOException(ResourceStrings.ResolveString(1898364756));
                    }
                    extendedLength = 0L;
                }
                switch (boxType) {
                    case 1785737827:
                        // A recorded box must come after the header box; AddTableEntry stores the
                        // position just past this box's length and type fields.
                        if (!headerFound)
                            throw new InvalidOperationException(ResourceStrings.ResolveString(1898364737));
                        AddTableEntry(boxStart, boxLength, extendedLength);
                        break;
                    case 1785737832:
                        // A second header box is rejected.
                        if (headerFound)
                            throw new InvalidOperationException(ResourceStrings.ResolveString(1898364851));
                        ValidateTableEntry(boxStart, boxLength, extendedLength);
                        headerFound = true;
                        break;
                    case 1685074537:
                        // The skip methods do no reading; the seek below moves to the next box.
                        SkipGlyphBlock(boxLength);
                        break;
                    case 2020437024:
                        SkipXmlBlock(boxLength);
                        break;
                    case 1970628964:
                        SkipNameBlock(boxLength);
                        break;
                    case 1969843814:
                        SkipCharMapBlock(boxLength);
                        break;
                    case 1920099697:
                        SkipKerningBlock(boxLength);
                        break;
                    default:
                        /* Log information about unrecognized blocks */
                        ServiceLocator.GetCurrent().__ne323b0e8945535e4a4409246(2, ResourceStrings.ResolveString(1898364922) + Convert.ToString(boxType, 16));
                        break;
                }
                // No seek after the last box; the loop ends.
                if (!lastBox)
                    metafileParameterStream.SetPosition(boxStart + boxLength);  // Seek to data end
            }
        } catch (EndOfStreamException) {
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898363933));
        }

        // A parse that recorded no box fails, so the first-entry getters always have an element
        // after success.
        if (metafileParameterOffsets == null || metafileParameterOffsets.Count == 0)
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898363936));
    }

    public bool ScanForTable() {
        int headerLength;
        bool fImgRsrc = false;
        metafileParameterStream.GetPosition();

        headerLength = metafileParameterStream.__nad67defa64de1f9b8f057a67();
        // A zero header length is rejected before its type is checked.
        if (headerLength == 0) {
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898364010));
        }

        // A wrong type for the first box returns false, and ParseTables then throws.
        if (metafileParameterStream.__nad67defa64de1f9b8f057a67() != 1718909296)
            return false;

        // The extended-length case is detected only after the type has been read.
        if (headerLength == 1) {   // Extended Length Field (between length field and type field)
            metafileParameterStream.ReadTimestamp();
            throw new IOException(ResourceStrings.ResolveString(1898364756));
        }

        // Two values are read and discarded to reach the list that is scanned below.
        metafileParameterStream.__nad67defa64de1f9b8f057a67();
        metafileParameterStream.__nad67defa64de1f9b8f057a67();

        // Scans (headerLength-16)/4 further values, e.g. 24 gives 2; a match on any of them
        // accepts the box.
        for (int i = (headerLength - 16) / 4; i > 0; --i) {
            if (metafileParameterStream.__nad67defa64de1f9b8f057a67() == 1785737760)
                fImgRsrc = true;
        }

        if (!fImgRsrc)
            return false;

        return true;
    }

    public bool ValidateTableEntry(long boxStart, int paramLength, long extendedLength) {
        // Only a zero length is rejected; every other value passes.
        if (paramLength == 0)
            throw new InvalidOperationException(ResourceStrings.ResolveString(1898364043));
        return true;
    }

    /// <summary>
    /// Despite its name, paramOffset receives the box length; the recorded offset is the stream's
    /// current position.
    /// </summary>
    public bool AddTableEntry(long boxStart, int paramOffset, long len) {
        int paramNewOffset = metafileParameterStream.GetPosition();

        if (metafileParameterOffsets == null) {
            metafileParameterOffsets = new List<int>(10);
        }
        metafileParameterOffsets.Add(paramNewOffset);
        if (metafileParameterLengths == null) {
            metafileParameterLengths = new List<int>(10);
        }
        metafileParameterLengths.Add(paramOffset);
        return true;
    }

    public void SkipGlyphBlock(int paramLength) {
    }

    public void SkipXmlBlock(int paramLength) {
    }

    public void SkipNameBlock(int paramLength) {
    }

    public void SkipCharMapBlock(int paramLength) {
    }

    public void SkipKerningBlock(int paramLength) {
    }
}
