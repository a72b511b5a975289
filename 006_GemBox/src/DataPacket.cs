/*
 * Serializes a record as a 7-byte header (type tag, id, filler byte, offset) plus a raw payload,
 * read and written in the same order.
 */
using System.IO;

internal sealed class DataPacket : BinaryRecord<DataPacket> {
    const ushort RecordTypeValue = 0x61CC;

    ushort id;
    ushort offset;
    byte[] payload;

    // Constructors, Destructors, Finalizers.
    public DataPacket() {
        // Until set, Write emits a bare 7-byte header.
        id = 0xffff;
        payload = new byte[0];
    }


    // Accessors.
    public ushort GetId() {
        return id;
    }

    public void SetId(ushort value) {
        id = value;
    }

    public ushort GetOffset() {
        return offset;
    }

    public void SetOffset(ushort value) {
        offset = value;
    }

    public byte[] GetPayload() {
        return payload;
    }

    public void SetPayload(byte[] value) {
        payload = value;
    }


    // Methods.
    public static DataPacket Create() {
        return new DataPacket();
    }

    public override void Read(BinaryReader sr) {
        sr.ReadUInt16();
        SetId(sr.ReadUInt16());
        sr.ReadByte();
        SetOffset(sr.ReadUInt16());
        // The payload takes the whole stream length minus the 7 header bytes, so the stream must
        // hold just this record from its start; a 19-byte stream gives 12.
        SetPayload(sr.ReadBytes((int) sr.BaseStream.Length - 7));
    }


    public override void Write(BinaryWriter sw) {
        sw.Write(RecordTypeValue);
        sw.Write(GetId());
        sw.Write((byte) 0xFF);
        sw.Write(GetOffset());
        sw.Write(GetPayload());
    }
}
