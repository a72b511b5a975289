/*
 * Reads a directory of tagged tables at a given offset and loads each table into this dictionary,
 * keyed by its tag. The first tag listed is the one GetTable returns.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

#pragma warning disable CS0162

internal sealed class TableDirectory : Dictionary<MatchScope, cb>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly MatchScope firstTag;

    private TableDirectory(MatchScope tag)
    {
        firstTag = tag;
    }

    /// <summary>
    /// The directory is a ushort count followed by tag and ushort offset pairs, and each offset
    /// counts from the directory's start. A count of zero returns null, and a repeated tag makes
    /// Dictionary.Add throw.
    /// </summary>
    public static TableDirectory Load(BigEndianReader reader, long offset)
    {
        reader.anfo(offset, SeekOrigin.Begin);

        ushort numLocaTables = reader.anfz();
        MatchScope[] tableTags = new MatchScope[numLocaTables];
        ushort[] tableOffsets = new ushort[numLocaTables];

        for (int i = 0; i < tableTags.Length; i++)
        {
            tableTags[i] = (MatchScope) reader.angh();
            tableOffsets[i] = reader.anfz();
        }

        TableDirectory result = null;

        for (int i = 0; i < numLocaTables; i++)
        {
            MatchScope tag = tableTags[i];

            if (i == 0)
                result = new TableDirectory(tag);

            cb table = cb.frh(tag, reader, offset + tableOffsets[i]);
            result.Add(tag, table);
        }

        return result;
    }

    public cb GetTable() => this[firstTag];
}
