/*
 * The module type is carried by the record's Id, which must be 0x0021 or 0x0022. The payload is
 * only a 32-bit reserved value of 0.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Id = {Id}")]
    internal class ModuleTypeRecord : BaseIdRecord<ModuleTypeRecord>
    {
        private static readonly Validator<ushort>.OneOf idValidator = new("Id", 0x0021, 0x0022);
        private static readonly Validator<uint>.Equal reservedValidator = new("Reserved", 0);

        public ModuleTypeRecord()
            : base(idValidator) { }

        /// <summary>
        /// Values[1] picks the second allowed id, 0x0022, for a new record.
        /// </summary>
        public static ModuleTypeRecord CreateEmpty() => new()
        {
            Id = idValidator.Values[1]
        };

        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            reader.ReadUInt32().Validate(reservedValidator);

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(reservedValidator.Value);
    }
}
