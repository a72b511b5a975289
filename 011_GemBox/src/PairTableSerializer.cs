/*
 * Serializes a table of key/value pairs followed by extra values into a SlotAccessor, after
 * reserving the exact byte size up front.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class PairTableSerializer : BinaryRecord
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal KeyTable FirstTable;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ValueTable SecondTable;

    internal static BinaryRecord Create() => new PairTableSerializer();

    [SpecialName]
    public sealed override uint GetObjectType() => 1986884728U;

    [SpecialName]
    protected sealed override bool IsIgnoredType() => true;

    [SpecialName]
    public sealed override IEnumerable<uint> GetValues()
    {
        yield return 1986553185U;
        yield return 1835104368U;
    }

    internal override uint ConvertTo(SlotAccessor builder, out uint? typeWritten)
    {
        ushort[] keys = this.FirstTable.Keys;
        short[] values = this.SecondTable.Values;

        // Each key is a ushort and each value a short, so a pair takes 4 bytes and each value
        // beyond the keys takes 2; with 3 keys and 5 values the size is 12 + 4 = 16.
        // SecondTable.Values must hold at least as many entries as FirstTable.Keys, because
        // values[i] is read for every key.
        builder.SetUpper((uint)((keys.Length * 4) + ((values.Length - keys.Length) * 2)));

        for (int i = 0; i < keys.Length; i++)
        {
            builder.SetUShort(keys[i]);
            builder.SetShort(values[i]);
        }

        for (int i = keys.Length; i < values.Length; i++)
            builder.SetShort(values[i]);

        typeWritten = null;
        return builder.GetUpper();
    }

    internal override BinaryRecord CreateFromKeys(ICollection<ushort> idCollection)
        => CreateNew();

    internal override void Populate(BinaryRecord newEntry, ICollection<ushort> idCollection) { }
}
