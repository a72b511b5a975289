/*
 * Reads and writes a record with Id 4 that holds the project name as a 32-bit size followed by
 * that many bytes of text. CreateEmpty gives an empty name.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("ProjectName = {ProjectName}")]
    internal class ProjectNameRecord : BaseIdRecord<ProjectNameRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 4);
        private static readonly Validator<uint>.BetweenInclusive sizeOfProjectNameValidator = new("SizeOfProjectName", 1, 128);

        public string ProjectName { get; set; }

        public ProjectNameRecord()
            : base(idValidator) { }

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            // The size is checked against the inclusive range 1 to 128 before any text is read.
            // WriteInternal does no such check and writes whatever ProjectName holds, size first.
            var sizeOfProjectName = reader.ReadUInt32().Validate(sizeOfProjectNameValidator);
            ProjectName = reader.ReadString(sizeOfProjectName);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer) =>
            writer.WriteString(ProjectName, encodeByteLength: true);

        public static ProjectNameRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            ProjectName = string.Empty
        };
    }
}
