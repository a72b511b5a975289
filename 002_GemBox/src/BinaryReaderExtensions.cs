/*
 * Adds reader helpers: one creates a record with its parameterless constructor and lets it read
 * itself, and the other seeks forward past bytes.
 */
using System;
using System.IO;

internal static class BinaryReaderExtensions
{
    public static T ReadRecord<T>(this BinaryReader reader) where T : IBinaryEntry
    {
        T record = Activator.CreateInstance<T>();
        record.Read(reader);
        return record;
    }

    public static void SkipBytes(this BinaryReader reader, int count)
    {
        // A zero or negative count leaves the stream position unchanged.
        if (count > 0)
            reader.BaseStream.Seek(count, SeekOrigin.Current);
    }
}
