/*
 * A record whose body is kept as raw bytes, read in one block sized from the record's byte size.
 */
using System.IO;

internal sealed class PayloadBlock : WmfRecord2 {
    private byte[] payload;

    public PayloadBlock() {
    }

    public byte[] GetPayload() {
        return this.payload;
    }

    public void SetPayload(byte[] value) {
        this.payload = value;
    }

    public override void __n0901b397232aadef4b66a7a3(BinaryReader reader) {
        // The payload length is the byte size minus 6: a size of 20 reads 14 bytes, while 6 or
        // less reads nothing and leaves the payload as it was, null for a new block.
        int length = (int)this.GetByteSize() - 6;
        if (length <= 0)
            return;

        this.SetPayload(reader.ReadBytes(length));
    }
}
