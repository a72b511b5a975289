/*
 * Parses a multi-dimensional array layout out of a byte buffer. ParseEntries first builds an
 * ArrayHeader at the given offset. The header reads an element-size word, a dimension count and
 * one Dimension per axis, and the product of the dimension lengths gives the entry count. Entries
 * are then read one after another, and the method returns the total number of bytes used from
 * offset.
 */
using System;

internal sealed class ArrayReader
{
    private ArrayReader.ArrayHeader header;
    private TaggedValue2[] entries;

    public ArrayReader()
    {
    }

    public ArrayReader(byte[] data, int offset)
    {
        this.ParseEntries(data, offset);
    }

    /// <summary>
    /// Returns the bytes consumed, header included, so a caller can step past the whole array.
    /// </summary>
    public int ParseEntries(byte[] data, int offset)
    {
        int position = offset;
        this.header = new ArrayReader.ArrayHeader(data, position);
        position += this.header.GetHeaderSize();
        long total = this.header.GetTotalLength();
        // The count must fit in an int and may not exceed the bytes left after the header; a
        // negative product is rejected as well.
        if (total < 0L || total > int.MaxValue || total > (long)data.Length - position)
        {
            throw new InvalidOperationException(StringTable.GetLabel(-535634964) + total.ToString() + StringTable.GetLabel(-535635153));
        }
        int count = (int)total;
        this.entries = new TaggedValue2[count];
        int elementSize = this.header.elementSize;
        // An element size of 12 reads entries with the parameterless TaggedValue2 and Read. Any
        // other size is passed to the constructor and read with ReadPadded.
        if (elementSize == 12)
        {
            // Each read reports how many bytes it used, which moves position to the start of the
            // next entry.
            for (int i = 0; i < count; i++)
            {
                TaggedValue2 entry = new TaggedValue2();
                position += entry.Read(data, position);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                TaggedValue2 entry = new TaggedValue2(elementSize, (object)null);
                position += entry.ReadPadded(data, position);
            }
        }
        return position - offset;
    }

    internal sealed class ArrayHeader
    {
        private ArrayReader.Dimension[] dimensions;
        internal int elementSize;

        public ArrayHeader(byte[] data, int offset)
        {
            int position = offset;
            this.elementSize = LittleEndianHelper.ReadInt32(data, position);
            position += 4;
            long dimensionCount = LittleEndianHelper.ReadUInt32(data, position);
            position += 4;
            // Only 1 to 31 dimensions are accepted. The count is read unsigned, so a large raw
            // value stays positive and is caught here.
            if (1L > dimensionCount || dimensionCount > 31L)
            {
                throw new SectionException(StringTable.GetLabel(-535635025) + dimensionCount.ToString() + StringTable.GetLabel(-535634995));
            }
            int count = (int)dimensionCount;
            this.dimensions = new ArrayReader.Dimension[count];
            for (int i = 0; i < count; i++)
            {
                this.dimensions[i] = new ArrayReader.Dimension(data, position);
                position += 8;
            }
        }

        /// <summary>
        /// Example: lengths 3 and 4 give 12 entries, and any zero-length dimension gives 0.
        /// </summary>
        public long GetTotalLength()
        {
            long total = 1L;
            foreach (ArrayReader.Dimension dimension in this.dimensions)
            {
                total *= dimension.length;
            }
            return total;
        }

        /// <summary>
        /// Eight bytes for the size and count words plus eight per dimension, so two dimensions
        /// give 24.
        /// </summary>
        public int GetHeaderSize()
        {
            return 8 + this.dimensions.Length * 8;
        }

        public int GetElementType()
        {
            return this.elementSize;
        }
    }

    internal sealed class Dimension
    {
        private int lowerBound;
        internal long length;

        /// <summary>
        /// Each dimension takes eight bytes: an unsigned 32-bit length followed by a signed 32-bit
        /// lower bound.
        /// </summary>
        public Dimension(byte[] data, int offset)
        {
            this.length = LittleEndianHelper.ReadUInt32(data, offset);
            this.lowerBound = LittleEndianHelper.ReadInt32(data, offset + 4);
        }
    }
}
