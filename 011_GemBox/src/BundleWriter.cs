/// <summary>
/// Collects sectors read through a RenderContext and writes them after a fixed header into a
/// little-endian buffer held by a ChunkConsumer. The constructor links the consumer to this
/// object's parameters and sets their defaults. Callers then call AppendChunk once per sector,
/// BuildFile once, and Save to copy the buffer out. BuildFile uses chunkData and chunkCount as they
/// stand when it is called.
/// </summary>
internal sealed class BundleWriter : LzwParameters {
    private int chunkCount;
    private RenderContext context;
    private System.Collections.Generic.List<byte> chunkData = new System.Collections.Generic.List<byte>();
    internal BundleWriter(RenderContext context) {
        owner = new ChunkConsumer();
        owner.SetParameters(this);
        // This is set before BuildFile writes any multi-byte field through the consumer.
        owner.SetLittleEndian(true);
        this.context = context;
        InitializeParameters();
    }
    private void InitializeParameters() {
        SetPredictorBits(6);
        SetCodeLength(9);
        SetEarlyChange(0u);
        SetFixedFlag(4096u);
    }
    internal void AppendChunk(uint sector) {
        // At most 109 sectors are accepted. The 110th call throws before anything is read, so
        // chunkData and chunkCount stay unchanged.
        if (chunkCount >= 109) {
            throw new InvalidSectorException();
        }
        chunkData.AddRange(context.GetSectorSource().ReadSector(sector));
        chunkCount++;
    }
    internal void BuildFile() {
        ChunkConsumer consumer = (ChunkConsumer)owner;
        consumer.WriteBytes(System.BitConverter.GetBytes(16220472316735377360ul));
        consumer.WriteBytes(new byte[16]);
        consumer.WriteUInt16(62);
        consumer.WriteUInt16(3);
        consumer.WriteUInt16(65534);
        consumer.WriteUInt16(GetCodeLength());
        consumer.WriteUInt16(GetPredictorBits());
        consumer.WriteUInt16(0);
        consumer.WriteUInt32(0u);
        consumer.WriteUInt32(GetEarlyChange());
        consumer.WriteUInt32(GetRowLimit());
        consumer.WriteUInt32(GetColumnLimit());
        consumer.WriteUInt32(0u);
        consumer.WriteUInt32(GetFixedFlag());
        consumer.WriteUInt32(GetHeightLimit());
        consumer.WriteUInt32(GetWidthLimit());
        consumer.WriteUInt32(GetSampleLimit());
        consumer.WriteUInt32(GetBufferLimit());
        consumer.WriteBytes(chunkData.ToArray());
        // Each unused slot up to 109 gets 0xFFFFFFFF. With 3 chunks appended, 106 of these 4-byte
        // values follow the sector bytes.
        for (int i = chunkCount; i < 109; i++) {
            consumer.WriteUInt32(0xFFFFFFFFu);
        }
        if (GetTableSize() == 4096) {
            consumer.WriteBytes(new byte[3584]);
        }
    }
    internal void Save(System.IO.Stream stream) {
        ((ChunkConsumer)owner).WriteTo(stream);
    }
}
