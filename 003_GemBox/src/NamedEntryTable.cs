using System;
using System.Collections;
using System.Diagnostics;
using System.Text;

/// <summary>
/// Represents a hash table in whose keys can be integers or strings.
/// </summary>
internal sealed class NamedEntryTable : Hashtable
{
    /// <summary>
    /// idToName and nameToId must stay in step with the base table, which maps each long id to its
    /// CustomPropertyData.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Hashtable idToName = new Hashtable();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Hashtable nameToId = new Hashtable();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool enabled = true;

    /// <summary>
    /// Adds existing property to the table.
    /// </summary>
    public CustomPropertyData Add(string a, CustomPropertyData b)
    {
        // A null or empty name stores nothing, disables the table and returns null.
        if (string.IsNullOrEmpty(a))
        {
            enabled = false;
            return null;
        }

        if (a == null)
        {
            throw new ArgumentException(nameof(a) + " type = " + a.GetType().Name);
        }

        // The key must equal the property's own name; otherwise this throws.
        if (!a.Equals(b.GetName()))
        {
            throw new ArgumentException(nameof(a) + " = '" + a + "' while property key is '" + b.GetName()
                + "', but they must equal.");
        }

        long c = b.GetId();
        // When the name is already present, its old id is dropped from every map so no orphan
        // entry remains.
        object d = nameToId[a];
        if (d != null)
        {
            // The old reverse entry is removed before the new one is written, so re-adding under
            // the same id keeps it.
            idToName.Remove(d);
        }

        nameToId[a] = c;
        idToName[c] = a;

        // The old value is removed before the new one is stored, so an unchanged id still ends up
        // holding the new property.
        if (d != null)
        {
            Remove(d);
        }

        base[c] = b;
        return b;
    }

    /// <summary>
    /// Returns collection of keys in that table.
    /// </summary>
    public ICollection GetKeys()
    {
        return nameToId.Keys;
    }

    /// <summary>
    /// Returns collection of property names.
    /// </summary>
    public ICollection GetNames()
    {
        return nameToId.Keys;
    }

    /// <summary>
    /// Returns collection of keys of string type.
    /// </summary>
    public ICollection ListNames()
    {
        return nameToId.Keys;
    }

    /// <summary>
    /// Adds a property to this table, reusing the identifier of an existing property with the same name or assigning a new one.
    /// </summary>
    private object Add(CustomPropertyData a)
    {
        string b = a.GetName();

        object c = nameToId[b];
        if (c != null)
        {
            a.SetId((long)c);
        }
        else
        {
            // The new id is one above the largest id present, and never less than 2. Example: ids
            // 1 and 5 give 6. Id 1 is the one FindCodePage reads as the code page.
            long d = 1;
            IEnumerator e = idToName.Keys.GetEnumerator();
            while (e.MoveNext())
            {
                // Every id in idToName must be a boxed long, or this cast throws.
                long f = (long)e.Current;
                if (f > d)
                {
                    d = f;
                }
            }

            a.SetId(d + 1);
        }

        return Add(b, a);
    }

    /// <summary>
    /// Removes property with specified key from the table.
    /// </summary>
    public object RemoveEntry(string a)
    {
        // Unknown names return null and change nothing.
        if (nameToId[a] == null)
        {
            return null;
        }

        long b = (long)nameToId[a];
        idToName.Remove(b);
        nameToId.Remove(a);

        CustomPropertyData c = (CustomPropertyData)base[b];
        Remove(b);

        return c;
    }

    /// <summary>
    /// Initialize custom string property.
    /// </summary>
    public object Add(string a, string b)
    {
        RecordWriter d = new RecordWriter();
        // The -1 id is replaced when Add(CustomPropertyData) assigns a real id.
        d.SetId(-1L);
        d.SetErrorCode(31L);
        d.SetPayload(b);
        CustomPropertyData c = new CustomPropertyData(d, a);
        return Add(c);
    }

    /// <summary>
    /// Initialize custom long property.
    /// </summary>
    public object Add(string a, long b)
    {
        RecordWriter d = new RecordWriter();
        d.SetId(-1L);
        d.SetErrorCode(20L);
        d.SetPayload(b);
        CustomPropertyData c = new CustomPropertyData(d, a);
        return Add(c);
    }

    /// <summary>
    /// Initialize custom double property.
    /// </summary>
    public object Add(string a, double b)
    {
        RecordWriter d = new RecordWriter();
        d.SetId(-1L);
        d.SetErrorCode(5L);
        d.SetPayload(b);
        CustomPropertyData c = new CustomPropertyData(d, a);
        return Add(c);
    }

    /// <summary>
    /// Initialize custom integer property.
    /// </summary>
    public object Add(string a, int b)
    {
        RecordWriter d = new RecordWriter();
        d.SetId(-1L);
        d.SetErrorCode(3L);
        d.SetPayload(b);
        CustomPropertyData c = new CustomPropertyData(d, a);
        return Add(c);
    }

    /// <summary>
    /// Initialize custom boolean property.
    /// </summary>
    public object Add(string a, bool b)
    {
        RecordWriter d = new RecordWriter();
        d.SetId(-1L);
        d.SetErrorCode(11L);
        d.SetPayload(b);
        CustomPropertyData c = new CustomPropertyData(d, a);
        return Add(c);
    }

    /// <summary>
    /// Initialize custom DateTime property.
    /// </summary>
    public object Add(string a, DateTime b)
    {
        RecordWriter d = new RecordWriter();
        d.SetId(-1L);
        d.SetErrorCode(64L);
        d.SetPayload(b);
        CustomPropertyData c = new CustomPropertyData(d, a);
        return Add(c);
    }

    /// <summary>
    /// Gets the value of the custom property with the specified name.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object this[string a]
    {
        get
        {
            object b = nameToId[a];
            if (b == null)
            {
                // Fallback when there is no exact match: each stored name, encoded in the table's
                // code page (1200 when none is set), is compared bytewise with the UTF-8 bytes of
                // the requested name. The loop does not stop, so the last match wins.
                IEnumerator c = nameToId.GetEnumerator();
                while (c.MoveNext())
                {
                    string key = ((DictionaryEntry)c.Current).Key as string;

                    int codePage = FindCodePage();
                    if (codePage < 0)
                    {
                        codePage = 1200;
                    }

                    byte[] keyBytes = Encoding.GetEncoding(codePage).GetBytes(key);
                    byte[] nameBytes = Encoding.UTF8.GetBytes(a);

                    if (ArrayComparer2.AreEqual(keyBytes, nameBytes))
                    {
                        b = ((DictionaryEntry)c.Current).Value;
                    }
                }

                if (b == null)
                {
                    return null;
                }
            }

            long id = (long)b;

            // A name whose id has no stored property returns null.
            CustomPropertyData d = (CustomPropertyData)base[id];
            if (d == null)
            {
                return null;
            }

            return d.GetPayload();
        }
    }

    /// <summary>
    /// Determines whether the custom properties table contains property with specified key.
    /// </summary>
    public override bool ContainsKey(object a)
    {
        // Only long and string keys can match; a boxed int is neither, so it returns false.
        if (a is long)
        {
            return base.ContainsKey((long)a);
        }

        if (a is string b)
        {
            object id = nameToId[b];
            return id != null && base.ContainsKey(id);
        }

        return false;
    }

    /// <summary>
    /// Determines whether the specified value is in this table.
    /// </summary>
    public override bool ContainsValue(object a)
    {
        if (a is CustomPropertyData)
        {
            return base.ContainsValue(a);
        }

        // Payloads are compared with object ==, which is reference equality.
        IEnumerator b = Values.GetEnumerator();
        while (b.MoveNext())
        {
            CustomPropertyData c = b.Current as CustomPropertyData;
            if (c.GetPayload() == a)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns dictionary of property keys and their string names.
    /// </summary>
    public IDictionary GetIdToNameMap()
    {
        return idToName;
    }

    /// <summary>
    /// Returns Character Set of the file format that uses these properties, or -1 if not initialized.
    /// </summary>
    public int FindCodePage()
    {
        // Returns -1 when no property has id 1; the scan stops at the first property with id 1.
        int a = -1;
        IEnumerator b = Values.GetEnumerator();
        while (a == -1 && b.MoveNext())
        {
            CustomPropertyData c = (CustomPropertyData)b.Current;
            if (c.GetId() == 1)
            {
                a = (int)c.GetPayload();
            }
        }

        return a;
    }

    /// <summary>
    /// Sets the Character Set of the file format that uses these properties.
    /// </summary>
    public void SetCodePage(int a)
    {
        // The code page is always stored under the fixed id 1.
        RecordWriter b = new RecordWriter();
        b.SetId(1L);
        b.SetErrorCode(2L);
        b.SetPayload(a);
        base[1L] = new CustomPropertyData(b);
    }

    /// <summary>
    /// Clears the content of the table.
    /// </summary>
    public void ClearAll()
    {
        // All three maps are cleared together to keep them consistent.
        Clear();
        idToName.Clear();
        nameToId.Clear();
    }

    /// <summary>
    /// Gets whether the table is enabled.
    /// </summary>
    public bool IsEnabled()
    {
        return enabled;
    }

    /// <summary>
    /// Sets whether the table is enabled.
    /// </summary>
    public void SetEnabled(bool a)
    {
        enabled = a;
    }
}
