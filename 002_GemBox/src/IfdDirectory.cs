/*
 * Reads a directory at a given position: a 16-bit entry count, then that many entries. Each entry
 * is a 32-bit tag and a 16-bit offset. Each LookupTable2 is then read at the directory position
 * plus its entry's offset. All entry headers are read before any table, keeping those reads
 * sequential. A count of zero gives an empty directory.
 */
using System.Diagnostics;
using System.IO;

sealed class IfdDirectory
{
    readonly LookupTable2[] entries;

    IfdDirectory(LookupTable2[] a) => entries = a;

    public LookupTable2[] GetEntries() => entries;

    public static IfdDirectory ReadDirectory(ByteReader a, long b)
    {
        a.Seek(b, SeekOrigin.Begin);

        int c;

        ushort d = a.ReadUInt16();

        var e = new IfdDirectory.IfdEntry[d];
        for (int f = 0; f < e.Length; f++)
        {
            uint g = a.ReadUInt32();
            ushort h = a.ReadWord();
            e[f] = new IfdDirectory.IfdEntry(g, h);
        }

        var i = new LookupTable2[d];
        for (c = 0; c < i.Length; c++)
        {
            var g = e[c];
            // A directory at 100 with an entry offset of 24 reads its table at 124.
            i[c] = LookupTable2.Read(g.GetOffset(), a, b + g.GetFieldType());
        }

        return new IfdDirectory(i);
    }

    readonly struct IfdEntry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly FourCharCode tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly ushort offset;

        public IfdEntry(uint a, ushort b)
        {
            tag = new FourCharCode(a);
            offset = b;
        }

        /// <summary>
        /// GetOffset returns the four-character tag, and GetFieldType returns the 16-bit offset.
        /// </summary>
        public FourCharCode GetOffset() => tag;
        public ushort GetFieldType() => offset;
    }
}
