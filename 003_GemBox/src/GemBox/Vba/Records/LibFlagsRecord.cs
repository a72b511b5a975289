/*
 * Holds a record with Id 8, Size 4 and a four-byte flags value that the validator compares against
 * 0 on read. Each validator also supplies the value that CreateEmpty fills in.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("ProjectLibFlags = {ProjectLibFlags}")]
    internal class LibFlagsRecord : BaseIdSizeRecord<LibFlagsRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 8);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 4);
        private static readonly Validator<uint>.Equal projectLibFlagsValidator = new("ProjectLibFlags", 0);

        public uint ProjectLibFlags { get; set; }

        public LibFlagsRecord()
            : base(idValidator, sizeValidator) { }

        /// <summary>
        /// The value read is checked against 0. WriteInternal does no such check and writes
        /// whatever ProjectLibFlags holds, so a nonzero value set in code is written as it is.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            ProjectLibFlags = reader.ReadUInt32().Validate(projectLibFlagsValidator);

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(ProjectLibFlags);

        public static LibFlagsRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            ProjectLibFlags = projectLibFlagsValidator.Value
        };
    }
}
