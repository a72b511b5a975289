/*
 * Reads a binary document held in a byte array: a fixed header at offset 0, then, from offset 128,
 * a record count followed by a tag, an offset and a length for each record. Each public overload
 * checks that the buffer is non-null and at least 128 bytes, wraps it in a ByteReader4 and calls
 * the private parsers. ParseDocument is therefore the header plus the record list. Records
 * pointing at the same FirstCount value are parsed once and share one object.
 */
using System;
using System.Collections.Generic;

internal sealed class RecordParser
{
    public Icc ParseDocument( byte[] buffer)
    {
        Guard.NotNull<byte[]>(buffer, ResourceStrings.GetString(-1865258475));

        Guard.IsTrue(buffer.Length >= 128, ResourceStrings.GetString(-1865258475), ResourceStrings.GetString(-1865156935));

        var bishTemp = new ByteReader4(buffer);

        // Parse header.
        EntityData header = ParseHeader(bishTemp);

        CurveSetBase[] faceNames = ParseRecords(bishTemp);

        return new Icc(header, faceNames);
    }

    public EntityData ParseHeader( byte[] buffer)
    {
        Guard.NotNull<byte[]>(buffer, ResourceStrings.GetString(-1865258475));

        Guard.IsTrue(buffer.Length >= 128, ResourceStrings.GetString(-1865258475), ResourceStrings.GetString(-1865157084));

        var bishTemp = new ByteReader4(buffer);

        // Parse header.
        return ParseHeader(bishTemp);
    }

    public CurveSetBase[] ParseRecords( byte[] buffer)
    {
        Guard.NotNull<byte[]>(buffer, ResourceStrings.GetString(-1865258475));

        Guard.IsTrue(buffer.Length >= 128, ResourceStrings.GetString(-1865258475), ResourceStrings.GetString(-1865156935));

        var bishTemp = new ByteReader4(buffer);

        return ParseRecords(bishTemp);
    }

    private EntityData ParseHeader( ByteReader4 reader)
    {
        // Move to header
        reader.binq(0);

        // Parse header.
        var header = new EntityData();
        // Fields are read back to back in this order, so adding, dropping or reordering a read
        // shifts every field after it.
        header.SetIdentifier(reader.bioz());
        header.SetTitle(reader.bipf(4));
        header.SetGeometry(reader.bioo());
        header.SetMaterial((MaterialData)reader.bioz());
        header.SetPrimaryTexture((TextureData2)reader.bioz());
        header.SetSecondaryTexture((TextureData2)reader.bioz());
        header.SetCreatedAt(reader.bion());
        header.SetDescription(reader.bipf(4));
        header.SetOwner((FontVendorId)reader.bioz());
        header.SetStyle((FontEmbedding)reader.bipa());
        header.SetPriority(reader.bioz());
        header.SetVersion(reader.bioz());
        header.SetBounds((BoundsData)reader.bipc());
        header.SetPivot((RenderingIntent)reader.bioz());
        header.SetPosition(reader.biop());
        header.SetTag(reader.bipf(4));
        header.SetAppearance(reader.bioq());
        return header;
    }

    private CurveSetBase[] ParseRecords( ByteReader4 reader)
    {
        RecordDescriptor[] directoryStructures = ReadTableDirectory(reader);

        var faceNamesList = new List<CurveSetBase>(directoryStructures.Length);

        var namingTables = new Dictionary<uint, CurveSetBase>();
        foreach (var directoryStructure in directoryStructures)
        {
            CurveSetBase namingTable;
            // Entries with the same FirstCount share one parsed object. Because SetKind runs on
            // that shared object, the kind of the last such entry wins for all of them.
            if (namingTables.ContainsKey(directoryStructure.FirstCount()))
            {
                namingTable = namingTables[directoryStructure.FirstCount()];
            }
            else
            {
                try
                {
                    namingTable = reader.bipm(directoryStructure);
                }
                catch
                {
                    // A record that fails to parse is skipped silently and not cached, so a later
                    // entry with the same FirstCount tries again.
                    continue;
                }

                namingTables.Add(directoryStructure.FirstCount(), namingTable);
            }

            namingTable.SetKind(directoryStructure.ColorSpace());
            faceNamesList.Add(namingTable);
        }

        return faceNamesList.ToArray();
    }

    private RecordDescriptor[] ReadTableDirectory( ByteReader4 reader)
    {
        // The table count sits right after the 128-byte header.
        reader.binq(128);

        uint numTables = reader.bioz();

        // A count above 100 yields no records at all rather than an error.
        if (numTables > 100)
        {
            return Array.Empty<RecordDescriptor>();
        }

        var directoryStructureList = new List<RecordDescriptor>((int)numTables);
        for (int i = 0; i < numTables; i++)
        {
            uint tag = reader.bioz();
            uint offset = reader.bioz();
            uint length = reader.bioz();

            // Check offset and length to ensure files is not corrupted.
            if ((offset < reader.binp()) && (length < reader.binp() - 128))
            {
                // Triples failing the offset and length check are dropped, but all three values
                // are still read, so the reader stays aligned on the 12-byte entries.
                directoryStructureList.Add(new RecordDescriptor((FixedDataKind)tag, offset, length));
            }
        }

        return directoryStructureList.ToArray();
    }
}
