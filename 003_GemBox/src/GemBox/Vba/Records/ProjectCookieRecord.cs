/*
 * Holds a record with Id 19, Size 2 and a 16-bit cookie that is read and written unchecked. A new
 * record gets cookie 0.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Cookie = {Cookie}")]
    internal class ProjectCookieRecord : BaseIdSizeRecord<ProjectCookieRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 19);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 2);

        public ushort Cookie { get; set; }

        public ProjectCookieRecord()
            : base(idValidator, sizeValidator) { }

        /// <summary>
        /// Only the two-byte cookie is read here, with Id and Size handled by the validators passed
        /// to the base constructor. ProjectModulesRecord reads this record right after its module
        /// count.
        /// </summary>
        protected override void ReadInternal(ExtendedBinaryReader reader) =>
            Cookie = reader.ReadUInt16();

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.Write(Cookie);

        public static ProjectCookieRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            Cookie = 0
        };
    }
}
