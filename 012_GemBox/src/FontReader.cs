// 01. OpenType font parser.
internal sealed class FontReader
{
    private readonly System.IO.Stream stream;

    private readonly System.Collections.Generic.Dictionary<
        System.Type, ResourceBase> resources = new();

    private readonly TypeRegistry registry;

    private readonly FontFlavor flavor;

    private readonly System.Collections.Generic.IReadOnlyDictionary<string, TableRecord2> tables;

    private readonly bool compressed;

    private readonly SfntVersion sfntVersion;

    internal FontReader(System.IO.Stream stream, TypeRegistry registry)
    {
        this.registry = registry;

        System.Func<BigEndianReader, TableRecord2> readRecord = TableRecord2.gaz;

        // Make sure stream supports positioning.
        _ = stream.Position;

        this.stream = stream;

        var reader = new BigEndianReader(stream, true);

        ushort count;

        // Signature of the font file.
        var signature = reader.angh();

        // The first four bytes decide the container, and any signature other than the two WOFF
        // tags is read as a plain sfnt version.
        if (signature == /* Datatype: UInt32; Description: WOFF 1.0 Font type tag ('wOFF'). */ 0x774F4646)
        {
            this.flavor = FontFlavor.Woff;

            // The sfnt version of the original font.
            var version = reader.angh();

            this.sfntVersion = (SfntVersion)version;

            // Ignored: Total size of the WOFF file.
            reader.angh();

            // Number of entries in the table directory.
            count = reader.anfz();

            // Reserved, set to 0.
            reader.anfz();

            // Ignored: Total size needed for the uncompressed font data.
            reader.angh();

            // Ignored: Major version of the WOFF file.
            reader.anfz();

            // Ignored: Minor version of the WOFF file.
            reader.anfz();

            // Ignored: Offset to the metadata block.
            reader.angh();

            // Ignored: Compressed length of the metadata block.
            reader.angh();

            // Ignored: Uncompressed length of the metadata block.
            reader.angh();

            // Ignored: Offset to the private data block.
            reader.angh();

            // Ignored: Length of the private data block.
            reader.angh();

            this.compressed = true;
            // WOFF directory entries have a different layout, so they use their own record reader.
            readRecord = ava.pgg;
        }
        else if (signature == /* Datatype: UInt32; Description: WOFF 2.0 Font type tag ('wOF2'). */ 0x774F4632)
        {
            this.flavor = FontFlavor.Woff2;

            // The sfnt version of the original font.
            var version = reader.angh();

            this.sfntVersion = (SfntVersion)version;

            // Ignored: Total size of the WOFF file.
            reader.angh();

            // Number of entries in the table directory.
            count = reader.anfz();

            // Reserved, set to 0.
            reader.anfz();

            // Total size needed for the uncompressed font data.
            var totalSfntSize = reader.angh();

            // Total length of the compressed data block, in bytes.
            var compressedSize = reader.angh();

            // Ignored: Major version of the WOFF file.
            reader.anfz();

            // Ignored: Minor version of the WOFF file.
            reader.anfz();

            // Ignored: Offset to the metadata block.
            reader.angh();

            // Ignored: Compressed length of the metadata block.
            reader.angh();

            // Ignored: Uncompressed length of the metadata block.
            reader.angh();

            // Ignored: Offset to the private data block.
            reader.angh();

            // Ignored: Length of the private data block.
            reader.angh();

            this.compressed = true;

            // The WOFF2 directory is read before the data block, because in WOFF2 the compressed
            // data follows the directory.
            this.tables = aje.nbl(reader, count);

            // Compressed font data: Brotli.
            if (compressedSize > stream.Length - stream.Position)
            {
                throw new System.IO.InvalidDataException();
            }

            var compressedData = reader.angj((int)compressedSize);

            var decompressed = new System.IO.MemoryStream();
            using var input = new System.IO.MemoryStream(compressedData);
            using var brotli = new System.IO.Compression.BrotliStream(
                input, System.IO.Compression.CompressionMode.Decompress);

            var copyBuffer = new byte[81920];
            long totalRead = 0;
            int read;
            while ((read = brotli.Read(copyBuffer, 0, copyBuffer.Length)) > 0)
            {
                totalRead += read;
                // Decompression stops with an error once the output grows past the declared font
                // size, so a bad size cannot make the buffer grow without limit.
                if (totalRead > totalSfntSize)
                {
                    throw new System.IO.InvalidDataException();
                }

                decompressed.Write(copyBuffer, 0, read);
            }

            decompressed.Position = 0;
            // The source stream is disposed here and the decompressed copy replaces it, so later
            // table reads use the decompressed data.
            this.stream.Dispose();
            this.stream = decompressed;
            // Returns early because the WOFF2 directory has already been read, so the shared
            // directory loop below must not run again.
            return;
        }
        else
        {
            this.flavor = FontFlavor.Otf;
            this.sfntVersion = (SfntVersion)signature;

            // Table count.
            count = reader.anfz();

            // Ignored: Maximal power of 2, less than or equal to count.
            reader.anfz();

            // Ignored: log2 of maximal power of 2.
            reader.anfz();

            // Ignored: count * 16 - maxPow2_Less_Or_Equal_To_count * 16.
            reader.anfz();

            this.compressed = false;
        }

        // Table directory.
        var dictionary = new System.Collections.Generic.Dictionary<
            string, TableRecord2>(count);

        for (var index = 0; index < count; index++)
        {
            var record = readRecord(reader);
            // A repeated tag keeps the last record read, without raising an error.
            dictionary[record.gav()] = record;
        }

        this.tables = new System.Collections.ObjectModel.ReadOnlyDictionary<string, TableRecord2>(dictionary);
    }

    // 1. Creates an instance of the OpenType font.
    /// <param name="stream">The sourced <see cref="System.IO.Stream"/>.</param>
    public FontReader(System.IO.Stream stream) : this(stream, TypeRegistry.GetInstance())
    {
    }

    // 2. Gets the font flavor.
    /// <returns>The font flavor.</returns>
    public FontFlavor GetFlavor() => this.flavor;

    // 3. Gets the read-only dictionary of the OpenType font tables.
    /// <returns>The read-only dictionary of the OpenType font tables.</returns>
    public System.Collections.Generic.IReadOnlyDictionary<string, TableRecord2> GetTables() => this.tables;

    // 4. Determines whether the source is compressed.
    /// <returns>An indication whether the source is compressed.</returns>
    public bool IsCompressed() => compressed;

    // 6. Gets the OpenType font source's signature.
    /// <returns>The <see cref="SfntVersion"/> of the OpenType font source.</returns>
    public SfntVersion GetSfntVersion() => sfntVersion;

    // 8. Retrieves an OpenType font table record by tag.
    /// <param name="tag">The tag of the OpenType font table to retrieve.</param>
    /// <returns>The <see cref="TableRecord2"/> value, if exists; otherwise the <c>null</c>.</returns>
    public TableRecord2 FindTable(string tag)
    {
        // Result:
        return GetTables().TryGetValue(tag, out var record) ? record : null;
    }

    // 9. Reads an OpenType font table.
    /// <param name="tag">The tag of the OpenType font table to read.</param>
    /// <returns>The read-only <see cref="BigEndianReader"/> stream of the OpenType font table.</returns>
    /// <exception cref="InvalidTableException">Occurs when the requested OpenType font table is not found.</exception>
    public BigEndianReader OpenTable(string tag)
    {
        if (!TryOpenTable(tag, out var reader))
        {
            // The message text is loaded from resources by its identifier, with the missing tag
            // added at the end.
            throw new InvalidTableException(StringResources.GetString(0x41D2EF6C) + tag, tag);
        }

        return reader;
    }

    // 10. Attempts to read an OpenType font table.
    /// <param name="tag">The tag of the OpenType font table to read.</param>
    /// <param name="reader">The possible read-only <see cref="BigEndianReader"/> stream of the OpenType font table.</param>
    /// <returns>An indication whether the requested OpenType font table is found.</returns>
    public bool TryOpenTable(string tag, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BigEndianReader reader)
    {
        return TryOpenTable(tag, out reader, out var record);
    }

    // 11. Attempts to read an OpenType font table.
    /// <param name="tag">The tag of the OpenType font table to read.</param>
    /// <param name="reader">The possible read-only <see cref="BigEndianReader"/> stream of the OpenType font table.</param>
    /// <param name="record">The possible <see cref="TableRecord2"/> of the OpenType font table.</param>
    /// <returns>An indication whether the requested OpenType font table is found.</returns>
    public bool TryOpenTable(string tag,
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out BigEndianReader reader,
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out TableRecord2 record)
    {
        // 1. Gets the OpenType font table record by tag.
        record = this.FindTable(tag);

        if (record == null)
        {
            // 2. Result:
            reader = null;
            return false;
        }

        // 3. Opens the OpenType font table.
        // 4. Result:
        return (reader = record?.__n205fe5b9fb92ed0d125f1851(this.stream)) != null;
    }
}
