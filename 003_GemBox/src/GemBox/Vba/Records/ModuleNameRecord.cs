/*
 * Reads and writes a record with Id 25 that holds a module name as a 32-bit size followed by that
 * many bytes of text. CreateEmpty gives an empty name.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("ModuleName = {ModuleName}")]
    internal class ModuleNameRecord : BaseIdRecord<ModuleNameRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 25);

        public string ModuleName { get; set; }

        public ModuleNameRecord()
            : base(idValidator) { }

        public static ModuleNameRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            ModuleName = string.Empty
        };

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            var sizeOfModuleName = reader.ReadUInt32();
            ModuleName = reader.ReadString(sizeOfModuleName);
        }

        /// <summary>
        /// Writing with encodeByteLength puts the size in front of the text, matching the size that
        /// ReadInternal reads first.
        /// </summary>
        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.WriteString(ModuleName, encodeByteLength: true);
    }
}
