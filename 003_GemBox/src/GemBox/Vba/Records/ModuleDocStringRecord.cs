/*
 * Reads and writes a record with Id 28 that carries a doc string twice. The first copy is
 * length-prefixed text read with no explicit encoding; after a 16-bit reserved value of 0x48 comes
 * a length-prefixed UTF-16 copy. Read and write keep the same order, so the reserved marker always
 * sits between the two strings.
 */
using System.Text;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("DocString = {DocString}, DocStringUnicode = {DocStringUnicode}")]
    internal class ModuleDocStringRecord : BaseIdRecord<ModuleDocStringRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 28);
        private static readonly Validator<ushort>.Equal reservedValidator = new("Reserved", 0x48);

        public string DocString { get; set; }
        public string DocStringUnicode { get; set; }

        public ModuleDocStringRecord()
            : base(idValidator) { }

        public static ModuleDocStringRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            DocString = string.Empty,
            DocStringUnicode = string.Empty
        };

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            var sizeOfDocString = reader.ReadUInt32();
            DocString = reader.ReadString(sizeOfDocString);

            // The reserved marker is checked but not stored.
            reader.ReadUInt16().Validate(reservedValidator);

            var sizeOfDocStringUnicode = reader.ReadUInt32();
            DocStringUnicode = reader.ReadString(sizeOfDocStringUnicode, Encoding.Unicode);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            writer.WriteString(DocString, encodeByteLength: true);

            // The marker is written from the validator's value, so it always matches what
            // ReadInternal checks.
            writer.Write(reservedValidator.Value);

            // The UTF-16 copy gets its own size prefix, matching the second size that ReadInternal
            // reads.
            writer.WriteString(DocStringUnicode, Encoding.Unicode, encodeByteLength: true);
        }
    }
}
