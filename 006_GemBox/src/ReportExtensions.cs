/*
 * BinaryReader helpers: ReadRecord creates T through its parameterless constructor and loads it
 * from the reader, and SkipBytes seeks forward.
 */
using System;
using System.IO;

#nullable disable
internal static class ReportExtensions
{
  public static T ReadRecord<T>(this BinaryReader reader) where T : IBinaryRecord
  {
    T record = Activator.CreateInstance<T>();
    record.Load(reader);
    return record;
  }

  public static void SkipBytes(this BinaryReader reader, int size)
  {
    // Zero or negative sizes leave the position unchanged; a positive size needs a seekable
    // stream.
    if (size <= 0)
      return;
    reader.BaseStream.Seek(size, SeekOrigin.Current);
  }
}
