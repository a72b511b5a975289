/*
 * Holds a list of tagged text records that are parsed from, and written back to, a byte block of
 * datasets. Each dataset has a 28 marker byte, a record number, a tag byte, a two-byte big-endian
 * length, then the data. Parsing is lazy and happens once, the first time the entries are needed.
 * After that, edits change only the entry list; the raw bytes stay as they were until Serialize
 * rebuilds them from the list.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

internal sealed class ColorProfile2 : IDeepCopy<ColorProfile2>
{
    /// <summary>
    /// Null until Decode runs; any non-null list, even an empty one, marks the data as already
    /// parsed.
    /// </summary>
    private Collection<EncodedString> values;

    /// <summary>
    /// Raw block, replaced only through SetData, so it lags behind edits to the list until
    /// Serialize is called.
    /// </summary>
    private byte[] data;

    public ColorProfile2() : this(data: null)
    {
    }

    public ColorProfile2(byte[] data)
    {
        SetData(data);
        Decode();
    }

    /// <summary>
    /// Entries are taken one by one through their GetValue, and the raw bytes go into a new array,
    /// so writes to the copy's byte array do not reach the source.
    /// </summary>
    private ColorProfile2(ColorProfile2 source)
    {
        Guard.ArgumentNotNull(source, StringResources.GetString(1104298105));

        if (source.values != null)
        {
            values = new Collection<EncodedString>();
            foreach (var value in source.GetEntries())
            {
                values.Add(value.GetValue());
            }
        }
        if (source.GetData() != null)
        {
            SetData(new byte[source.GetData().Length]);
            source.GetData().AsSpan().CopyTo(GetData());
        }
    }

    /// <returns>Raw data.</returns>
    public byte[] GetData()
    {
        return data;
    }

    /// <param name="value">Raw data</param>
    private void SetData(byte[] value)
    {
        data = value;
    }

    public IEnumerable<EncodedString> GetEntries()
    {
        // It decodes only if the values are not decoded.
        Decode();
        return values;
    }

    public ColorProfile2 GetValue()
    {
        return new ColorProfile2(this);
    }

    /// <summary>
    /// Returns matches in list order as a new list; a tag with no entries gives an empty list.
    /// </summary>
    public List<EncodedString> FindByTag(IptcTag key)
    {
        var result = new List<EncodedString>();
        foreach (var value in GetEntries())
        {
            if (value.GetKind() == key)
                result.Add(value);
        }
        return result;
    }

    public bool RemoveTag(IptcTag key)
    {
        Decode(); // decode if not decoded

        bool result = false;
        // Walks backwards so RemoveAt does not shift entries still to be checked; every matching
        // entry is removed, and the result is true if any was.
        for (int i = values.Count - 1; i >= 0; --i)
        {
            if (values[i].GetKind() == key)
            {
                values.RemoveAt(i);
                result = true;
            }
        }
        return result;
    }

    public bool RemoveTag(IptcTag key, string content)
    {
        Decode(); // decode if not decoded

        bool result = false;
        for (int i = values.Count - 1; i >= 0; --i)
        {
            if (values[i].GetKind() == key && values[i].GetText().Equals(content))
            {
                values.RemoveAt(i);
                result = true;
            }
        }
        return result;
    }

    public void SetEncoding(Encoding encoding)
    {
        Guard.ArgumentNotNull(encoding, StringResources.GetString(1104303168));

        foreach (var value in GetEntries())
        {
            value.SetEncoding(encoding);
        }
    }

    public void SetRecord(IptcTag key, Encoding encoding, string content, bool forceNullTermination)
    {
        Guard.ArgumentNotNull(encoding, StringResources.GetString(1104303168));
        Guard.ArgumentNotNull(content, StringResources.GetString(1104320761));

        // For a tag that may appear only once, the first entry with that tag is rewritten in place
        // and the method returns. Repeatable tags, and tags not yet present, get a new entry
        // appended.
        if (!ByteLimits.IsRepeatable(key))
        {
            foreach (var value in GetEntries())
            {
                if (value.GetKind() is var currentKey && currentKey == key)
                {
                    value.SetTruncate(forceNullTermination);
                    value.SetEncoding(encoding);
                    value.SetText(content);
                    return;
                }
            }
        }

        // new
        values.Add(new EncodedString(key, encoding, content, forceNullTermination));
    }

    public void SetDate(IptcTag key, DateTimeOffset value)
    {
        // Only date or time tags are accepted. Either kind is formatted with the invariant culture
        // and stored through SetRecord as UTF-8 with forced null termination.
        if (!ByteLimits.IsDateTag(key) && !ByteLimits.IsTimeTag(key))
            throw new ArgumentException(StringResources.GetString(1104303217));

        string content;
        if (ByteLimits.IsDateTag(key))
            content = value.ToString(StringResources.GetString(1104303538), CultureInfo.InvariantCulture);
        else
            content = value.ToString(StringResources.GetString(1104303515), CultureInfo.InvariantCulture).Replace(StringResources.GetString(1104303498), string.Empty);

        SetRecord(key, Encoding.UTF8, content, forceNullTermination: true);
    }

    public void SetRecord(IptcTag key, string content, bool forceNullTermination)
    {
        SetRecord(key, Encoding.UTF8, content, forceNullTermination);
    }

    public void Serialize()
    {
        // calculate total length
        var totalSize = 0;
        foreach (var value in GetEntries())
        {
            // Each record costs five header bytes plus its data: entries of 3 and 0 bytes give 8 +
            // 5 = 13 bytes in all.
            totalSize += value.GetByteLength() + 5;
        }

        // resize data
        SetData(new byte[totalSize]);

        // fill data
        var index = 0;
        foreach (var value in GetEntries())
        {
            GetData()[index++] = 28;      // marker
            // Every record is written with record number 2, since Decode keeps only the tag of
            // each dataset.
            GetData()[index++] = 2;       // record
            GetData()[index++] = (byte)value.GetKind();
            // High byte then low byte of the length, matching the big-endian read in Decode. An
            // empty entry writes just its five header bytes.
            GetData()[index++] = (byte)(value.GetByteLength() >> 8);
            GetData()[index++] = (byte)value.GetByteLength();
            if (value.GetByteLength() > 0)
            {
                Buffer.BlockCopy(value.ToBytes(), 0, GetData(), index, value.GetByteLength());
                index += value.GetByteLength();
            }
        }
    }

    private void Decode()
    {
        // if decoded
        if (values != null)
            return;

        // decoding
        values = new Collection<EncodedString>();
        // Data that is null, empty or does not start with the marker yields an empty list rather
        // than an error.
        if (GetData() != null && GetData().Length > 0 && GetData()[0] == 28)
        {
            var index = 0;
            // Runs only while at least five bytes remain, so the header reads stay inside the
            // array; a shorter tail is ignored.
            while (index < GetData().Length - 4)
            {
                // Marker (byte 1)
                var marker = GetData()[index++] == 28;

                // Record number (byte 2)
                var recordNumber = GetData()[index++];
                var validRecordNumber = recordNumber >= 1 && recordNumber <= 9;

                // tag (byte 3)
                var key = (IptcTag)GetData()[index++];

                // validation
                var valid = marker && validRecordNumber;

                // data field length (byte 4 and 5)
                uint dataFieldLength = BinaryPrimitives.ReadUInt16BigEndian(GetData().AsSpan(index, 2));
                // Moves past the length bytes. A length above 0x7fff then ends parsing, and the
                // entries already found are kept.
                index += 2;

                // prevent too big ints
                if (dataFieldLength > 0x7fff)
                    break;

                // Data field (byte 6 to end)
                if (valid && dataFieldLength > 0 && index <= GetData().Length - dataFieldLength)
                {
                    // Reached only when the marker is right, the record number is 1 to 9, and the
                    // field is non-empty and fits in the array. Other fields are skipped, but the
                    // index still advances past them. For example, 28, 2, 5, 0, 3 followed by
                    // three bytes becomes one 3-byte entry with tag 5.
                    var newData = new byte[dataFieldLength];

                    // copy data
                    Buffer.BlockCopy(GetData(), index, newData, 0, (int)dataFieldLength);

                    // add value
                    values.Add(new EncodedString(key, newData, false));
                }

                // end of data
                index += (int)dataFieldLength;
            }
        }
    }
}
