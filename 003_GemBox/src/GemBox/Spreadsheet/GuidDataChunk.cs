/*
 * Holds a GUID, a byte payload and a separate 32-bit size value, and moves them to and from a
 * binary stream in one fixed layout: GUID, payload length, payload bytes, then size.
 */
using System;

namespace GemBox.Spreadsheet
{
    internal sealed class GuidDataChunk : ChunkBase<GemBox.Spreadsheet.GuidDataChunk>
    {
        private System.Guid id;
        private byte[] data;
        private uint size;
        public GuidDataChunk() {
        }

        public System.Guid Id() {
            return this.id;
        }

        public void SetId(System.Guid value) {
            this.id = value;
        }

        public byte[] Data() {
            return this.data;
        }

        public void SetData(byte[] value) {
            this.data = value;
        }

        public uint Size() {
            return this.size;
        }

        public void SetSize(uint value) {
            this.size = value;
        }

        public override void ReadFrom(Reader reader) {
            this.SetId(reader.ReadGuid());
            uint length = reader.ReadUInt32();
            this.SetData(reader.ReadBytes((int)length));
            // The stored Size is read after the payload and is independent of the payload length.
            this.SetSize(reader.ReadUInt32());
        }

        /// <summary>
        /// Mirrors ReadFrom field by field. Data must be non-null because its Length is written
        /// first. A 3-byte payload is written as its 16 GUID bytes, the length 3, the three bytes,
        /// and then Size.
        /// </summary>
        public override void WriteTo(BinaryStringWriter writer) {
            writer.Write(this.Id().ToByteArray());
            writer.Write((uint)this.Data().Length);
            writer.Write(this.Data());
            writer.Write(this.Size());
        }

        public override GemBox.Spreadsheet.GuidDataChunk Clone() {
            GemBox.Spreadsheet.GuidDataChunk copy = new GemBox.Spreadsheet.GuidDataChunk();
            copy.SetId(this.Id());
            // The payload array is shared with the copy rather than duplicated, so changing its
            // bytes affects both chunks.
            copy.SetData(this.Data());
            copy.SetSize(this.Size());
            return copy;
        }
    }
}
