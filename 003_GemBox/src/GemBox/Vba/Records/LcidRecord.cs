/*
 * Holds one fixed-layout record whose Id must be 2, whose Size must be 4 and whose four-byte
 * payload must be 1033. Each validator checks its field on read and also supplies the value that
 * CreateEmpty fills in.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Lcid = {Lcid}")]
    internal class LcidRecord : BaseIdSizeRecord<LcidRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 2);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 4);
        private static readonly Validator<uint>.Equal lcidValidator = new("Lcid", 1033);

        public uint Lcid { get; set; }

        public LcidRecord()
            : base(idValidator, sizeValidator) { }

        /// <summary>
        /// Only the payload is read here, because the Id and Size validators are passed to the base
        /// constructor instead.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            Lcid = reader.ReadUInt32().Validate(lcidValidator);

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(Lcid);

        public static LcidRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            Lcid = lcidValidator.Value
        };
    }
}
