/*
 * Record that reports an offset and loads from a RecordBase or a Stream.
 */
using System.IO;

internal interface IBinaryRecord
{
    uint GetOffset();
    void Load(RecordBase record);
    void ReadFrom(Stream stream);
}
