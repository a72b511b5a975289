/*
 * Wraps the item array of a parsed named item group as an indexed table. Reading opens an archive
 * entry, giving null when it is absent, and otherwise parses the table from its stream.
 */
using System;

sealed class ObjectCollection : ProtectedBase, IIndexedTable
{
    readonly Element4[] items;

    public ObjectCollection(NamedItemGroup2 group) => items = group.GetItems();

    public int GetCount() => items.Length;

    public Element4 GetItem(int index) => items[index];

    public static ObjectCollection Read(Archive archive)
    {
        if (!archive.TryOpenEntry(StringTable.GetString(-1060718632), out BinaryStreamReader stream))
        {
            return null;
        }

        using (stream)
        {
            return Read(stream);
        }
    }

    /// <summary>
    /// The start position is taken before the 4-byte header is read so TableParser can work from
    /// the table start; only a first header byte of 1 is parsed, anything else throws
    /// NotSupportedException.
    /// </summary>
    public static ObjectCollection Read(BinaryStreamReader stream)
    {
        long position = stream.GetBaseStream().Position;
        var data = stream.ReadBytes(4);

        byte format = data[0];

        switch (format)
        {
            case 1:
                TableParser table = new();
                var items = table.Parse(stream, position);
                return new ObjectCollection(items);
        }
        throw new NotSupportedException();
    }
}
