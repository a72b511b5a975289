/*
 * Parses a table of groups of keyed 16-bit value lists, plus a character map, into a
 * FontDirectory. Load reads the header where the reader already stands, then seeks to each group
 * and entry by stored offsets. Group offsets are relative to tableOffset, entry offsets are
 * relative to their group, and the character map offset is relative to tableOffset. The offset
 * arrays live in pooled buffers that are disposed in finally blocks, even when reading throws.
 */
using System.IO;

internal sealed partial class FontDirectory : ProcessorBase
{
  private readonly TableGroup[] groups;
  private readonly CharacterMapBase characterMap;

  private FontDirectory(TableGroup[] groups, CharacterMapBase characterMap, ParseContext2 context)
    : base(context)
  {
    this.groups = groups;
    this.characterMap = characterMap;
  }

  public static FontDirectory Load(ByteReader reader, long tableOffset, ParseContext2 context)
  {
    var characterMapOffset = reader.ReadOffset();
    var groupCount = reader.ReadUInt16();

    PooledBuffer3<ushort> groupOffsetsBuffer = new PooledBuffer3<ushort>(groupCount);
    try
    {
      var groupOffsets = groupOffsetsBuffer.GetSpan();
      reader.ReadUInt16Array(groupOffsets);

      var groups = new TableGroup[groupCount];
      for (var i = 0; i < groups.Length; i++)
      {
        var groupOffset = tableOffset + groupOffsets[i];
        reader.Seek(groupOffset, SeekOrigin.Begin);
        var entryCount = reader.ReadUInt16();

        PooledBuffer3<ushort> entryOffsetsBuffer = new PooledBuffer3<ushort>(entryCount);
        try
        {
          var entryOffsets = entryOffsetsBuffer.GetSpan();
          reader.ReadUInt16Array(entryOffsets);

          var entries = new TableEntry[entryCount];
          for (var j = 0; j < entries.Length; j++)
          {
            reader.Seek(groupOffset + entryOffsets[j], SeekOrigin.Begin);

            var key = reader.ReadUInt16();
            var valueCount = reader.ReadUInt16();

            // Reads one fewer value than the stored count; for example, a count of 3 yields 2
            // values.
            var values = reader.ReadUInt16Array(valueCount - 1);
            entries[j] = new TableEntry(key, values);
          }

          groups[i] = new TableGroup(entries);
        }
        finally
        {
          entryOffsetsBuffer.Dispose();
        }
      }

      // Read last, after all groups, at its absolute position.
      var characterMap = CharacterMapBase.Load(reader, tableOffset + characterMapOffset);
      return new FontDirectory(groups, characterMap, context);
    }
    finally
    {
      groupOffsetsBuffer.Dispose();
    }
  }
}
