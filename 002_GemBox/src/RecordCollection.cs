/// <summary>
/// Holds dwq records parsed from a byte buffer and serialized back to one. Each record is a 5-byte
/// header (marker 28, record number, data set, big-endian 16-bit length) followed by its value
/// bytes. Parsing runs lazily the first time records are needed, and the public constructors
/// trigger it. Edits change only the record list, and Serialize rebuilds the buffer from that list.
/// Clone deep-copies both the records and the bytes.
/// </summary>
internal sealed class RecordCollection : CloneableBase2<RecordCollection>
{
    private System.Collections.ObjectModel.Collection<dwq>? records;

    private byte[]? data;

    public RecordCollection() : this((byte[]?)null)
    {
    }

    public RecordCollection(byte[]? data)
    {
        SetData(data);
        EnsureParsed();
    }

    private RecordCollection(RecordCollection source)
    {
        Guard2.RequireNotNull<RecordCollection>(source, ResourceStrings.ResolveString(1898411696));

        if (source.records != null)
        {
            records = new System.Collections.ObjectModel.Collection<dwq>();

            foreach (var record in source.GetRecords())
            {
                // Each record is cloned, so edits to the copy leave the source untouched.
                records.Add(record.Clone());
            }
        }

        if (source.GetData() != null)
        {
            // The byte buffer is copied into a new array rather than shared.
            SetData(new byte[source.GetData().Length]);
            System.MemoryExtensions.AsSpan<byte>(source.GetData()).CopyTo(GetData());
        }
    }

    public byte[]? GetData()
    {
        return data;
    }

    private void SetData(byte[]? value)
    {
        data = value;
    }

    public System.Collections.Generic.IEnumerable<dwq> GetRecords()
    {
        EnsureParsed();
        return records;
    }

    public RecordCollection Clone()
    {
        return new RecordCollection(this);
    }

    public System.Collections.Generic.List<dwq> FindRecords(bsz dataSet)
    {
        var result = new System.Collections.Generic.List<dwq>();

        foreach (var record in GetRecords())
        {
            // Keeps the matching records in their stored order.
            if (record.anjp() == dataSet)
            {
                result.Add(record);
            }
        }

        return result;
    }

    public bool RemoveRecords(bsz dataSet)
    {
        EnsureParsed();

        var removed = false;

        // Walking backwards means RemoveAt never shifts a record that has yet to be checked.
        for (var index = records.Count - 1; index >= 0; index--)
        {
            if (records[index].anjp() == dataSet)
            {
                records.RemoveAt(index);
                removed = true;
            }
        }

        return removed;
    }

    public bool RemoveRecords(bsz dataSet, string value)
    {
        EnsureParsed();

        var removed = false;

        for (int index = records.Count - 1; index >= 0; index--)
        {
            // Removes only records that match both the data set and the value.
            if (records[index].anjp() == dataSet && records[index].anjs().Equals(value))
            {
                records.RemoveAt(index);
                removed = true;
            }
        }

        return removed;
    }

    public void SetEncoding(System.Text.Encoding encoding)
    {
        Guard2.RequireNotNull<System.Text.Encoding>(encoding, ResourceStrings.ResolveString(1898406537));

        foreach (var record in GetRecords())
        {
            record.anjo(encoding);
        }
    }

    public void SetRecord(bsz dataSet, System.Text.Encoding encoding, string value, bool flag)
    {
        Guard2.RequireNotNull<System.Text.Encoding>(encoding, ResourceStrings.ResolveString(1898406537));
        Guard2.RequireNotNull<string>(value, ResourceStrings.ResolveString(1898425893));

        // When gkb.bdum(dataSet) is false, the first record with this data set is updated in place
        // and the method returns. Otherwise, or when no record matches, a new record is appended.
        if (!gkb.bdum(dataSet))
        {
            foreach (var record in GetRecords())
            {
                if (record.anjp() == dataSet)
                {
                    record.anjr(flag);
                    record.anjo(encoding);
                    record.anjt(value);

                    return;
                }
            }
        }

        records.Add(new dwq(dataSet, encoding, value, flag));
    }

    public void SetDateRecord(bsz dataSet, System.DateTimeOffset value)
    {
        // Only data sets accepted by gkb.bdun or gkb.bduo are allowed, and any other data set
        // throws ArgumentException.
        if (!gkb.bdun(dataSet) && !gkb.bduo(dataSet))
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898406584));
        }

        // Formats the value with one of two invariant-culture patterns chosen by gkb.bdun. The
        // second pattern also has a resource string removed from its result. The text is then
        // stored as UTF-8 with flag true.
        var text = gkb.bdun(dataSet) ? value.ToString(ResourceStrings.ResolveString(1898406651), System.Globalization.CultureInfo.InvariantCulture) : value.ToString(ResourceStrings.ResolveString(1898406610), System.Globalization.CultureInfo.InvariantCulture).Replace(ResourceStrings.ResolveString(1898406595), string.Empty);

        SetRecord(dataSet, System.Text.Encoding.UTF8, text, true);
    }

    public void SetRecord(bsz dataSet, string value, bool flag)
    {
        SetRecord(dataSet, System.Text.Encoding.UTF8, value, flag);
    }

    public void Serialize()
    {
        var size = 0;

        foreach (var record in GetRecords())
        {
            // Each record needs 5 header bytes plus its value, so records of length 3 and 10 give
            // 23 bytes.
            size += record.anju() + 5;
        }

        SetData(new byte[size]);

        var position = 0;

        foreach (var record in GetRecords())
        {
            GetData()[position++] = 28;
            // Serialize always writes record number 2, whatever record number the bytes were
            // parsed from.
            GetData()[position++] = 2;
            GetData()[position++] = (byte)record.anjp();
            // The length is written high byte first, matching the big-endian read in EnsureParsed,
            // so 300 becomes 0x01, 0x2C.
            GetData()[position++] = (byte)(record.anju() >> 8);
            GetData()[position++] = (byte)record.anju();

            if (record.anju() > 0)
            {
                System.Buffer.BlockCopy(record.anjw(), 0, GetData(), position, record.anju());
                position += record.anju();
            }
        }
    }

    private void EnsureParsed()
    {
        if (records != null)
        {
            return;
        }

        records = new System.Collections.ObjectModel.Collection<dwq>();

        // A buffer that is null, empty or does not start with the marker yields an empty list
        // instead of an error.
        if (GetData() == null || GetData().Length == 0 || GetData()[0] != 28)
        {
            return;
        }

        var position = 0;

        // The loop needs at least five bytes left to read a full header.
        while (position < GetData().Length - 4)
        {
            var hasMarker = GetData()[position++] == 28;
            var recordNumber = GetData()[position++];
            var isValidRecord = recordNumber >= 1 && recordNumber <= 9;
            var dataSet = (bsz)GetData()[position++];
            var length = System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(System.MemoryExtensions.AsSpan<byte>(GetData(), position, 2));

            position += 2;

            // A length above 32767 stops parsing and drops this record and all later ones.
            if (length > 32767)
            {
                break;
            }

            // Records are skipped if they have a bad marker, a record number outside 1 to 9, zero
            // length or a value that runs past the buffer end. Position still advances by length
            // after a skipped record.
            if (hasMarker && isValidRecord && length > 0 && position <= GetData().Length - length)
            {
                var value = new byte[length];

                System.Buffer.BlockCopy(GetData(), position, value, 0, length);

                records.Add(new dwq(dataSet, value, false));
            }

            position += length;
        }
    }
}
