/*
 * Keeps a list of string pairs and writes each pair to a binary stream in list order, then a
 * checksum value created once for the type.
 */
using System.Collections.Generic;
using System.Text;

internal sealed partial class RecordSet : SerializableBase<RecordSet>
{
    public RecordSet()
    {
        items = new List<StringPair>();
    }

    static RecordSet()
    {
        checksum = new Checksums<ushort>.Checksum(StringLookup.GetString(-693461496), 0);
    }

    public List<StringPair> GetItems()
    {
        return items;
    }

    public void SetItems(List<StringPair> value)
    {
        // Keeps the caller's list itself, not a copy.
        items = value;
    }

    public static RecordSet Create()
    {
        return new RecordSet();
    }

    public override void Serialize(System.IO.BinaryWriter writer)
    {
        foreach (StringPair pair in GetItems())
        {
            pair.Serialize(writer);
        }
        // Written even when the list is empty.
        writer.Write(checksum.GetValue());
    }
}
