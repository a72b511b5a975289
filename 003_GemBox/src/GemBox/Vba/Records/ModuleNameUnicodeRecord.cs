/*
 * Reads and writes a record with Id 0x47 that holds the module name as UTF-16 text preceded by a
 * 32-bit size. ModuleRecord reads and writes it as optional, right after the plain module name
 * record.
 */
using System.Text;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("ModuleNameUnicode = {ModuleNameUnicode}")]
    internal class ModuleNameUnicodeRecord : BaseIdRecord<ModuleNameUnicodeRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 0x47);

        public string ModuleNameUnicode { get; set; }

        public ModuleNameUnicodeRecord()
            : base(idValidator) { }

        public static ModuleNameUnicodeRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            ModuleNameUnicode = string.Empty
        };

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            // The size is passed straight to ReadString with UTF-16 encoding, so it must count the
            // same units that the writer emits with encodeByteLength.
            var sizeOfModuleName = reader.ReadUInt32();
            ModuleNameUnicode = reader.ReadString(sizeOfModuleName, Encoding.Unicode);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.WriteString(ModuleNameUnicode, Encoding.Unicode, encodeByteLength: true);
    }
}
