/*
 * Lets a BinaryWriter write any IBinaryRecord by calling the record's own Save.
 */
using System.IO;

internal static class BinaryWriterExtensions {
    public static void WriteItem<T>(this BinaryWriter writer, T item) where T : IBinaryRecord {
        item.Save(writer);
    }
}
