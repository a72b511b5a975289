/*
 * Reads an array of glyph-pair records from a big-endian reader and looks up a pair's value by
 * binary search. Read takes a 16-bit count, skips three further 16-bit fields and reads count
 * records with gru.bldz, keeping them in file order; a count of 0 leaves every lookup missing.
 */
using System;
using System.Buffers.Binary;

namespace GemBox.Document
{
    internal sealed class KerningTable : OffsetWriter
    {
        private readonly gru[] pairs;

        public KerningTable(gru[] entries, AxisFlags flags) : base(flags)
        {
            pairs = entries;
        }

        public static KerningTable Read(BigEndianReader reader, in AxisFlags flags)
        {
            ushort count = reader.ReadEnumUInt16();
            reader.ReadEnumUInt16();
            reader.ReadEnumUInt16();
            reader.ReadEnumUInt16();
            gru[] array = new gru[(int)count];
            for (int i = 0; i < (int)count; i++)
            {
                array[i] = gru.bldz(reader);
            }

            return new KerningTable(array, flags);
        }

        protected override bool __n2eecae5fb72b03a84490dbc0(ushort left, ushort right, out short value)
        {
            // Binary search finds a pair only if the records are in the order that gru's
            // comparison defines. The search key carries 0 as its value, and a miss returns false
            // with value 0.
            var index = MemoryExtensions.BinarySearch<gru, gru>(new ReadOnlySpan<gru>(pairs), new gru(left, right, 0));
            if (index >= 0)
            {
                ref gru item = ref pairs[index];
                value = item.bldx();
                return true;
            }

            value = 0;
            return false;
        }
    }
}
