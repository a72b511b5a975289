/*
 * Reads and writes a record with Id 26 that stores a module's stream name twice. The first copy is
 * length-prefixed text with no explicit encoding; after a 16-bit reserved value of 0x32 comes
 * length-prefixed UTF-16 text. Read and write use the same order, so both strings must be set
 * before writing.
 */
using System.Text;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("StreamName = {StreamName}, StreamNameUnicode = {StreamNameUnicode}")]
    internal class ModuleStreamNameRecord : BaseIdRecord<ModuleStreamNameRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 26);
        private static readonly Validator<ushort>.Equal reservedValidator = new("Reserved", 0x32);

        public string StreamName { get; set; }
        public string StreamNameUnicode { get; set; }

        public ModuleStreamNameRecord()
            : base(idValidator) { }

        public static ModuleStreamNameRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            StreamName = string.Empty,
            StreamNameUnicode = string.Empty
        };

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            var sizeOfStreamName = reader.ReadUInt32();
            StreamName = reader.ReadString(sizeOfStreamName);

            // The reserved value sits between the two names and is checked, not stored.
            reader.ReadUInt16().Validate(reservedValidator);

            var sizeOfStreamNameUnicode = reader.ReadUInt32();
            StreamNameUnicode = reader.ReadString(sizeOfStreamNameUnicode, Encoding.Unicode);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            writer.WriteString(StreamName, encodeByteLength: true);

            // Writing the value from the validator keeps it equal to what ReadInternal expects.
            writer.Write(reservedValidator.Value);

            // The UTF-16 copy is written with its own size prefix, matching the second size read
            // above.
            writer.WriteString(StreamNameUnicode, Encoding.Unicode, encodeByteLength: true);
        }
    }
}
