/*
 * A record with Id 37 whose only payload is a 32-bit reserved value checked against 0.
 * ModuleRecord reads it as optional.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    internal class ModuleReadOnlyRecord : BaseIdRecord<ModuleReadOnlyRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 37);
        private static readonly Validator<uint>.Equal reservedValidator = new("Reserved", 0);

        public ModuleReadOnlyRecord()
            : base(idValidator) { }

        /// <summary>
        /// The reserved value is only checked, never stored, so writing always emits 0.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            reader.ReadUInt32().Validate(reservedValidator);

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(reservedValidator.Value);
    }
}
