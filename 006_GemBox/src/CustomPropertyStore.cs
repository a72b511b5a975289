/*
 * Keeps a list of EncodedString entries, each tagged with an IptcDataset, alongside the raw record
 * bytes they are read from or written to. The public constructors parse the bytes at once through
 * InitEntries, which does work only while entries is still null. Later edits change only the list;
 * the raw bytes match it again only after Serialize rebuilds them. Copy produces an independent
 * store by cloning every entry and copying the byte array.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

internal sealed class CustomPropertyStore : CopyableValue<CustomPropertyStore>
{
    private Collection<EncodedString> entries;
    private byte[] data;

    public CustomPropertyStore() : this((byte[])null)
    {
    }

    public CustomPropertyStore(byte[] data)
    {
        SetRawData(data);
        InitEntries();
    }

    private CustomPropertyStore(CustomPropertyStore other)
    {
        Guard.NotNull(other, ResourceStrings.GetString(-1865156401));

        if(other.entries != null)
        {
            entries = new Collection<EncodedString>();

            foreach(EncodedString entry in other.GetEntries())
                entries.Add(entry.Clone2());
        }

        if(other.GetRawData() != null)
        {
            SetRawData(new byte[other.GetRawData().Length]);
            other.GetRawData().AsSpan().CopyTo(GetRawData());
        }
    }

    public byte[] GetRawData()
    {
        return this.data;
    }

    private void SetRawData(byte[] data)
    {
        this.data = data;
    }

    public IEnumerable<EncodedString> GetEntries()
    {
        InitEntries();

        return entries;
    }

    public CustomPropertyStore Copy()
    {
        return new CustomPropertyStore(this);
    }

    /// <summary>
    /// Returns a new list that holds the stored entry objects themselves, so changing one of them
    /// changes the store.
    /// </summary>
    public List<EncodedString> FindEntriesByType(IptcDataset key)
    {
        List<EncodedString> result = new List<EncodedString>();

        foreach(EncodedString entry in GetEntries())
        {
            if(entry.GetScope() == key)
                result.Add(entry);
        }

        return result;
    }

    public bool RemoveEntriesByType(IptcDataset key)
    {
        InitEntries();

        bool result = false;

        // Walks backwards so that RemoveAt never shifts an entry that has yet to be checked. The
        // result is true if at least one entry was removed.
        for(int i = entries.Count - 1; i >= 0; i--)
        {
            if(entries[i].GetScope() == key)
            {
                entries.RemoveAt(i);
                result = true;
            }
        }

        return result;
    }

    public bool RemoveEntriesByTypeAndName(IptcDataset key, string name)
    {
        InitEntries();

        bool result = false;

        for(int i = entries.Count - 1; i >= 0; i--)
        {
            // The name match uses string.Equals, which is ordinal and case-sensitive.
            if(entries[i].GetScope() == key && entries[i].GetText().Equals(name))
            {
                entries.RemoveAt(i);
                result = true;
            }
        }

        return result;
    }

    public void SetEncodingForAll(Encoding encoding)
    {
        Guard.NotNull(encoding, ResourceStrings.GetString(-1865157394));

        foreach(EncodedString entry in GetEntries())
        {
            entry.SetEncoding(encoding);
        }
    }

    public void SetEntry(IptcDataset key, Encoding encoding, string value, bool overwrite)
    {
        Guard.NotNull(encoding, ResourceStrings.GetString(-1865157394));
        Guard.NotNull(value, ResourceStrings.GetString(-1865273197));

        // A fixed-length dataset keeps one entry: the first entry with this key is updated in
        // place (truncate flag, then encoding, then text) and the method returns. A
        // variable-length dataset, or a fixed one not yet present, gets a new entry appended.
        if(!IptcDatasetExtensions.IsVariableLength(key))
        {
            foreach(EncodedString entry in GetEntries())
            {
                if(entry.GetScope() == key)
                {
                    entry.SetTruncateOnOverflow(overwrite);
                    entry.SetEncoding(encoding);
                    entry.SetText(value);
                    return;
                }
            }
        }

        entries.Add(new EncodedString(key, encoding, value, overwrite));
    }

    public void SetDateValue(IptcDataset key, DateTimeOffset value)
    {
        if(!IptcDatasetExtensions.IsDateField(key) && !IptcDatasetExtensions.IsTimeField(key))
            throw new ArgumentException(ResourceStrings.GetString(-1865157409));

        // Date fields and time fields use different invariant-culture format strings, and the time
        // form then has every occurrence of one substring removed. The result is stored as UTF-8
        // with overwrite set.
        string valueString = IptcDatasetExtensions.IsDateField(key) ?
            value.ToString(ResourceStrings.GetString(-1865159916), CultureInfo.InvariantCulture)
            :
            value.ToString(ResourceStrings.GetString(-1865159899), CultureInfo.InvariantCulture)
                .Replace(ResourceStrings.GetString(-1865223597), string.Empty);

        SetEntry(key, Encoding.UTF8, valueString, true);
    }

    public void SetEntry(IptcDataset key, string value, bool overwrite)
    {
        SetEntry(key, Encoding.UTF8, value, overwrite);
    }

    public void Serialize()
    {
        int offset;
        int length = 0;

        // Each record takes five header bytes plus its payload, so one 3-byte entry and one empty
        // entry need 8 + 5 = 13 bytes.
        foreach(EncodedString entry in GetEntries())
        {
            length += entry.GetByteCount() + 5;
        }

        SetRawData(new byte[length]);

        offset = 0;
        foreach(EncodedString entry in GetEntries())
        {
            // The header is marker 28, record number 2, the dataset byte, then the payload length
            // as two big-endian bytes. The record number read on load is not kept, so 2 is always
            // written.
            GetRawData()[offset++] = 28;
            GetRawData()[offset++] = 2;
            GetRawData()[offset++] = (byte)entry.GetScope();
            GetRawData()[offset++] = (byte)(entry.GetByteCount() >> 8);
            GetRawData()[offset++] = (byte)entry.GetByteCount();

            if(entry.GetByteCount() > 0)
            {
                System.Buffer.BlockCopy(entry.ToBytes(), 0, GetRawData(), offset, entry.GetByteCount());
                offset += entry.GetByteCount();
            }
        }
    }

    private void InitEntries()
    {
        if(entries != null)
            return;

        entries = new Collection<EncodedString>();

        byte[] data = GetRawData();

        // Missing, empty or unmarked data leaves an empty list instead of failing.
        if(data == null || data.Length == 0 || data[0] != 28)
            return;

        int offset = 0;

        // Runs while at least five bytes remain, which is enough for one header.
        while(offset < data.Length - 4)
        {
            bool readStart = data[offset++] == 28;

            byte entryNumber = data[offset++];
            bool validEntryNumber = entryNumber >= 1 && entryNumber <= 9;
            IptcDataset dataset = (IptcDataset)data[offset++];

            // A record with a bad marker or a record number outside 1..9 is not stored, but its
            // length is still read and skipped.
            bool validEntry = readStart && validEntryNumber;

            uint bytesLength = BinaryPrimitives.ReadUInt16BigEndian(data.AsSpan(offset, 2));

            offset += 2;

            // A length above 32767 ends parsing and keeps the entries read so far.
            if(bytesLength > 32767)
                break;

            // Empty payloads, and payloads that would run past the end of data, are dropped.
            if(validEntry && bytesLength > 0 && offset <= data.Length - bytesLength)
            {
                byte[] value = new byte[bytesLength];

                Buffer.BlockCopy(data, offset, value, 0, (int)bytesLength);
                entries.Add(new EncodedString(dataset, value, false));
            }

            offset += (int)bytesLength;
        }
    }
}
