/*
 * Holds a record with Id 49, Size 4 and a 32-bit TextOffset that is read and written without a
 * range check. A new record gets offset 0.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("TextOffset = {TextOffset}")]
    internal class ModuleOffsetRecord : BaseIdSizeRecord<ModuleOffsetRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 49);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 4);

        public uint TextOffset { get; set; }

        public ModuleOffsetRecord()
            : base(idValidator, sizeValidator) { }

        public static ModuleOffsetRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            TextOffset = 0
        };

        /// <summary>
        /// The base class receives the id and size validators, so this method reads just the offset
        /// that follows them.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            TextOffset = reader.ReadUInt32();

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(TextOffset);
    }
}
