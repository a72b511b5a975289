/*
 * Holds the OffsetApplier entries read from a named font table and uses them to move the second
 * glyph of a pair. ReadFrom yields an empty set when the table is absent, and an empty set makes
 * both adjustment methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class RuleSet2 : TableBase
{
    private readonly OffsetApplier[] instructions;

    public RuleSet2(OffsetApplier[] instructions)
    {
        this.instructions = instructions;
    }

    public int Count() => this.instructions.Length;

    public static RuleSet2 ReadFrom(OpenTypeReader reader)
    {
        if (!reader.TryGetTableReader(StringTable.GetLabel(-535605022), out ByteReader tableReader))
        {
            return new RuleSet2(Array.Empty<OffsetApplier>());
        }

        using (tableReader)
        {
            return ReadFrom(tableReader);
        }
    }

    public static RuleSet2 ReadFrom(ByteReader tableReader)
    {
        // The leading 16-bit value is read only to step past it.
        tableReader.ReadUInt16();

        ushort count = tableReader.ReadUInt16();

        List<OffsetApplier> instructions = new List<OffsetApplier>(count);

        for (int i = 0; i < count; i++)
        {
            OffsetApplier instruction = OffsetApplier.Create(tableReader);
            // Entries for which Create returns null are dropped, so Count can be lower than the
            // stored count.
            if (instruction != null)
            {
                instructions.Add(instruction);
            }
        }

        return new RuleSet2(instructions.ToArray());
    }

    public void ApplyPairAdjustment(SheetDataBase document, ItemCollection5 entries, int sourceOffset, int destinationOffset)
    {
        if (this.Count() == 0 || 
            entries.GetCount() == 0) 
        {
            return;
        }

        ushort firstId = entries[sourceOffset].bnub();
        ushort secondId = entries[destinationOffset].bnub();

        if (!this.TryGetAdjustment(firstId, secondId, out Vector2 mappedIndex))
        {
            return;
        }

        // The vector's floats are truncated to short, e.g. (12.7, -3.2) becomes 12 and -3, and
        // applied to the entry at destinationOffset.
        entries.ApplyOffset(document, destinationOffset, secondId, (short)mappedIndex.X, (short)mappedIndex.Y);
    }

    public bool TryGetAdjustment(ushort firstId, ushort secondId, out Vector2 mappedName)
    {
        mappedName = Vector2.Zero;
        // Glyph id 0 never gets an adjustment.
        if (this.Count() == 0 || firstId == 0 || secondId == 0) 
        {
            return false;
        }

        bool mapped = false;
        foreach (OffsetApplier applier in this.instructions)
        {
            // Every applier runs, even after one has matched, and each may change the same vector
            // through ref; the result is true if any of them matched.
            mapped |= applier.TryApplyOffset(firstId, secondId, ref mappedName);
        }

        return mapped;
    }
}
