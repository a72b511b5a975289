/// <summary>
/// Holds count + 1 offsets read in either a 16-bit or a 32-bit format, keeping the array it is
/// given rather than copying it.
/// </summary>
internal sealed class UIntBuffer : TableBase {
    private readonly uint[] values;
    public UIntBuffer(uint[] values) {
        this.values = values;
    }

    public uint[] GetValues() {
        return values;
    }
    #region Methods
    public static UIntBuffer Create(ByteReader reader, int count, LocationTable.OffsetFormat format) {
        if (format == LocationTable.OffsetFormat.Offset16) {
            // The 16-bit format stores offsets halved, so each one is doubled: a stored 16 becomes
            // 32. The product is computed in int, so the largest stored value, 65535, gives 131070
            // without overflow. The pooled buffer is disposed in finally even if the read throws.
            PooledBuffer<ushort> buffer = new PooledBuffer<ushort>(count + 1);

            try {
                var shortOffsets = buffer.GetSpan();

                reader.ReadUInt16Array(shortOffsets);

                var offsets = new uint[(count + 1)];
                int index;

                for (index = 0; index < (count + 1); index++)
                    offsets[index] = (uint)(shortOffsets[index] * 2);

                return new UIntBuffer(offsets);
            } finally {
                buffer.Dispose();
            }
        } else if (format == LocationTable.OffsetFormat.Offset32) {
            var longOffsets = reader.ReadUInt32Array(count + 1);
            return new UIntBuffer(longOffsets);
        } else
            throw new LabeledText(StringTable.GetLabel(-535593847), StringTable.GetLabel(-535594555));
    }
    #endregion
}
