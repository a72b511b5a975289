/*
 * Holds the fonts of a font collection, either read from a FontTable or built in memory, and
 * writes them back as one collection file. For a file-backed collection, the indexer parses each
 * font lazily from its offset in fontFile.aggl, under a lock, and caches it in its slot. Add and
 * Remove set or clear each item's owner through cveu, and Contains checks that owner. Save writes
 * all table data first and then builds the collection header and per-font directories in memory,
 * copying them to the start of the stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class TrueTypeFontCollection : dtx, ICollection<ElementLink> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<ElementLink> fonts;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontTable fontFile;

    internal TrueTypeFontCollection(FontTable collection) {
        fontFile = collection;
        // A fixed-size array with one null slot per font in the file. The indexer fills the slots,
        // and an array cannot grow or shrink through IList.
        fonts = new ElementLink[(int) collection.aggl.caug];
    }

    public TrueTypeFontCollection() {
        // A growable list, so Add and Remove change its size. fontFile stays null, which makes
        // IsReadOnly false.
        fonts = new List<ElementLink>();
    }

    public override void LoadAll() {
        // Only fonts already loaded are touched; null slots are skipped rather than parsed.
        for (var i = 0; i < fonts.Count; i++)
            fonts[i]?.bger();
    }

    public FontTable GetFontFile() {
        return fontFile;
    }

    protected override ResourceSource GetSourceFile() {
        return GetFontFile();
    }

    public override FontFormat GetFontType() {
        return FontFormat.TrueTypeOpenCollection;
    }

    public override int GetItemCount() {
        return fonts.Count;
    }

    [IndexerName("Font")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ElementLink this[int index] {
        get {
            var item = fonts[index];
            // Double-checked: the slot is read again under the lock so two threads cannot both
            // parse the same font.
            if (item == null)
                lock (fonts)
                    if ((item = fonts[index]) == null) {
                        using (var data = ByteWriter2.rmy()) {
                            data.rne();
                            var reader = new RecordReader(data);
                            uint tag;
                            ushort numTables;

                            using (var stream = GetFontFile().OpenStream()) {
                                data.rnc(12);
                                stream.Position = (long) GetFontFile().aggl.cauh[index];
                                // A header shorter than 12 bytes ends the read with
                                // FormatException.
                                if (data.rnr(stream, 12) < 12)
                                    throw new FormatException();

                                data.rna(0);
                                tag = reader.ccni();
                                numTables = reader.ccnf();

                                data.rna(data.rnb());
                                // Each table directory entry is 16 bytes. For example, 10 tables
                                // need 160 more bytes, appended after the 12 already buffered.
                                var headAndTableDirSize = numTables << 4;
                                data.rnc(data.rnb() + headAndTableDirSize);

                                if (data.rnr(stream, headAndTableDirSize) < headAndTableDirSize)
                                    throw new FormatException();
                            }

                            data.rna(6);
                            item = new ElementLink(jfr.ccdh(GetFontFile(), tag, numTables, reader));
                        }

                        // The owner is set before the item is published into its slot.
                        item.cveu(this);
                        fonts[index] = item;
                    }

            return item;
        }
    }

    public void Add(ElementLink item) {
        item.cveu(this);
        fonts.Add(item);
    }

    public bool Remove(ElementLink item) {
        if (fonts.Remove(item)) {
            item.cveu(null);
            return true;
        }
        else
            return false;
    }

    public override void Save(Stream stream) {
        // The header is 12 bytes plus 4 per font offset, and each font then adds 12 plus 16 per
        // table. For example, fonts with 9 and 10 tables give 20 + 156 + 172 = 348 as the data
        // start.
        var headerSize = 12 + (GetItemCount() << 2);
        var dataOffset = headerSize;
        for (var i = 0; i < GetItemCount(); i++)
            dataOffset += 12 + (this[i].cvev() << 4);

        var tables = new WriteContext[GetItemCount()][];
        var dictionary = new Dictionary<BinaryRecord3, WriteContext>();
        // Table data is written from dataOffset onward first. The same dictionary is passed to
        // every font's cvfj.
        stream.Position = dataOffset;

        for (var j = 0; j < GetItemCount(); j++)
            tables[j] = this[j].cvfj(stream, dictionary);

        using var data = ByteWriter2.rmy();
        data.rnc(dataOffset);
        data.rna(headerSize);

        var offsets = new uint[GetItemCount()];
        var writer = new OffsetWriter2(data);

        for (var k = 0; k < offsets.Length; k++) {
            // Each font's offset is the writer position before its directory is written.
            offsets[k] = writer.GetOffset();
            this[k].cvfh(tables[k], writer);
        }

        data.rna(0);
        // Rewinds the buffer so FontDescriptor4 writes the header with all font offsets at its
        // start. The whole buffered header area is then copied to stream position 0.
        new FontDescriptor4(offsets).caum(writer);

        data.rna(0);
        stream.Position = 0;
        data.rnq(stream, data.rnb());
    }

    protected override FontNameSource GetItem(int a) {
        return this[a];
    }

    bool ICollection<ElementLink>.IsReadOnly {
        get {
            // Collections read from a file report read-only, matching the fixed-size array.
            return GetFontFile() != null;
        }
    }
    int ICollection<ElementLink>.Count {
        get {
            return GetItemCount();
        }
    }

    void ICollection<ElementLink>.Add(ElementLink item) {
        Add(item);
    }

    bool ICollection<ElementLink>.Remove(ElementLink item) {
        return Remove(item);
    }

    void ICollection<ElementLink>.Clear() {
        // Removes from the end until GetItemCount reaches zero.
        while (GetItemCount() > 0)
            Remove(fonts[fonts.Count - 1]);
    }

    bool ICollection<ElementLink>.Contains(ElementLink item) {
        // Membership is judged by the owner set through cveu, not by searching the list.
        return item?.cves() == this;
    }

    void ICollection<ElementLink>.CopyTo(ElementLink[] array, int arrayIndex) {
        foreach (var item in (IEnumerable<ElementLink>) this)
            array[arrayIndex++] = item;
    }

    IEnumerator<ElementLink> IEnumerable<ElementLink>.GetEnumerator() {
        // Goes through the indexer, so enumeration parses any fonts not yet loaded.
        for (var i = 0; i < GetItemCount(); i++)
            yield return this[i];
    }

    IEnumerator IEnumerable.GetEnumerator() {
        for (var i = 0; i < GetItemCount(); i++)
            yield return this[i];
    }

    public override void CloseAll() {
        // Like LoadAll, this acts only on fonts already loaded.
        for (var i = 0; i < fonts.Count; i++)
            fonts[i]?.bgfc();
    }
}
