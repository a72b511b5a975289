/*
 * A fixed 12-byte binary record made of a 32-bit size, two 16-bit version fields, a 16-bit format
 * value that is always 1, and a 16-bit bit-count mode. Load reads the fields from a BinaryReader
 * and Save writes them back in the same order, so a saved record can be loaded again.
 */
namespace GemBox.Document
{
    [VariableSize(Size = 12)]
    internal sealed class BitmapCoreHeader : BinaryRecord2, BitmapHeader, IBinaryRecord
    {
        private uint size;
        private ushort majorVersion;
        private ushort minorVersion;
        private BitmapBitCountMode recordKind;

        public BitmapCoreHeader()
        {
            // The default size of 12 matches the VariableSize attribute. Load replaces it with the
            // value read from the stream.
            SetSize(12);
        }

        public uint GetSize4() => size;

        public void SetSize(uint value) => size = value;

        public ushort GetMajorVersion() => majorVersion;

        public void SetMajorVersion(ushort value) => majorVersion = value;

        public ushort GetMinorVersion() => minorVersion;

        public void SetMinorVersion(ushort value) => minorVersion = value;

        public ushort GetFormatVersion() => 1;

        public BitmapBitCountMode GetRecordKind() => recordKind;

        public void SetRecordKind(BitmapBitCountMode value) => recordKind = value;

        public override void Load(System.IO.BinaryReader reader)
        {
            ReadFrom(reader, true);
        }

        /// <summary>
        /// Passing readLength false lets a caller that has already consumed the size field read
        /// only the rest. The size then keeps its current value, which is 12 for a freshly
        /// constructed record.
        /// </summary>
        public void ReadFrom(System.IO.BinaryReader reader, bool readLength)
        {
            if (readLength)
                SetSize(reader.ReadUInt32());

            SetMajorVersion(reader.ReadUInt16());
            SetMinorVersion(reader.ReadUInt16());

            // The format field is checked but not stored. Any value other than 1 throws
            // FontFormatException after both version fields have already been set.
            if (reader.ReadUInt16() != GetFormatVersion())
                throw new FontFormatException("The specified stream is not valid PNG image.");

            // The cast is unchecked, so an unknown 16-bit value is kept as an undefined
            // BitmapBitCountMode value.
            SetRecordKind((BitmapBitCountMode) reader.ReadUInt16());
        }

        public override void Save(System.IO.BinaryWriter writer)
        {
            // The write order mirrors ReadFrom with readLength true, and the format field is
            // always written as 1.
            writer.Write(GetSize4());
            writer.Write(GetMajorVersion());
            writer.Write(GetMinorVersion());
            writer.Write(GetFormatVersion());
            writer.Write((ushort) GetRecordKind());
        }

        public override void AppendDescription(System.Text.StringBuilder builder)
        {
            base.AppendDescription(builder);
            builder.AppendLine("Width = " + GetSize4());
            builder.AppendLine("Height = " + GetMajorVersion());
            builder.AppendLine("Bit Depth = " + GetMinorVersion());
            builder.AppendLine("Compression Method = " + GetFormatVersion());
            builder.AppendLine("Color Type = " + GetRecordKind());
        }
    }
}
