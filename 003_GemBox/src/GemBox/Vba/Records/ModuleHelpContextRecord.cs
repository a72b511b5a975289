/*
 * Holds a record with Id 30, Size 4 and a 32-bit help context value that is read and written
 * unchecked. A new record gets 0.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("HelpContext = {HelpContext}")]
    internal class ModuleHelpContextRecord : BaseIdSizeRecord<ModuleHelpContextRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 30);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 4);

        public uint HelpContext { get; set; }

        public ModuleHelpContextRecord()
            : base(idValidator, sizeValidator) { }

        public static ModuleHelpContextRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            HelpContext = 0
        };

        /// <summary>
        /// Only the four payload bytes are handled here, since the id and size validators are given
        /// to the base constructor.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            HelpContext = reader.ReadUInt32();

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(HelpContext);
    }
}
