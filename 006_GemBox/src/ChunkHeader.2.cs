/*
 * Holds a parent, a child list, a name, a tag, a length and two lists of encoded items, and
 * estimates a byte size from them. ComputeSize adds fixed amounts, the lengths the caller passes
 * in, and amounts for each child and each item. The child and item lists are returned live, so
 * callers fill them before sizing.
 */
using System.Collections.Generic;

internal sealed class ChunkHeader
{
    private CredentialBase parent;
    private object tag;
    private int length;
    private readonly IList<CredentialBase> children = new List<CredentialBase>();
    private string name = ResourceStrings.GetString(-1865305561);
    private readonly IList<OidEncodedValue> beforeItems = new List<OidEncodedValue>();
    private readonly IList<OidEncodedValue> afterItems = new List<OidEncodedValue>();

    public ChunkHeader()
    {
    }

    public CredentialBase GetParent()
    {
        return parent;
    }

    public void SetParent(CredentialBase value)
    {
        parent = value;
    }

    public IList<CredentialBase> GetChildren()
    {
        return children;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public object GetTag()
    {
        return tag;
    }

    public void SetTag(object value)
    {
        tag = value;
    }

    public IList<OidEncodedValue> GetBeforeItems()
    {
        return beforeItems;
    }

    public IList<OidEncodedValue> GetAfterItems()
    {
        return afterItems;
    }

    /// <summary>
    /// With no children or items, short form, a tag that does not match the resource string and all
    /// lengths zero, the sum is 124. Each item adds 21 plus the length of its first encoded value,
    /// so every item needs at least one encoded value.
    /// </summary>
    public int ComputeSize(bool useShortForm, int nameLength, int valueLength, int prefixLength, int suffixLength, int extraLength)
    {
        int size = 4;
        size += 6;
        size += 9;
        size += 4;
        size += 14;
        size++;
        size += 15;
        size += useShortForm ? 11 : 35;
        size += 4 * (1 + GetChildren().Count);
        size += nameLength + valueLength;
        size += 4;
        size += 20;
        size++;
        size += 5 + prefixLength + suffixLength;
        size += 13;
        // The before-items block, including the hash size for the name, is counted only when the
        // list has entries; an empty list adds nothing.
        if (GetBeforeItems().Count > 0)
        {
            size += 11;
            foreach (OidEncodedValue item in GetBeforeItems())
            {
                size += 21 + item.GetEncodedValues()[0].Length;
            }

            size += 24;
            size += 15 + HashCatalog.GetHashSize(GetName());
        }

        // Chooses 65 or 13 by comparing the tag's text with a resource string; a null tag yields
        // null here rather than throwing.
        size += GetTag()?.ToString() == ResourceStrings.GetString(-1865305558) ? 65 : 13;
        size += extraLength;
        if (GetAfterItems().Count > 0)
        {
            size += 11;
            foreach (OidEncodedValue item in GetAfterItems())
            {
                size += 21 + item.GetEncodedValues()[0].Length;
            }
        }

        return size;
    }

    public int GetLength()
    {
        return length;
    }

    public void SetLength(int value)
    {
        length = value;
    }
}
