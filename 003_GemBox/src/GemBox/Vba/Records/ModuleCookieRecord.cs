/*
 * Holds a record with Id 44, Size 2 and a 16-bit cookie that is read and written without
 * validation.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Cookie = {Cookie}")]
    internal class ModuleCookieRecord : BaseIdSizeRecord<ModuleCookieRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 44);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 2);

        public ushort Cookie { get; set; }

        public ModuleCookieRecord()
            : base(idValidator, sizeValidator) { }

        /// <summary>
        /// A new record gets cookie 0xFFFF, unlike ProjectCookieRecord, whose empty value is 0.
        /// </summary>
        public static ModuleCookieRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            Cookie = 0xFFFF
        };

        /// <summary>
        /// Only the two-byte cookie is read here, because Id and Size go to the base constructor as
        /// validators.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            Cookie = reader.ReadUInt16();

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(Cookie);
    }
}
