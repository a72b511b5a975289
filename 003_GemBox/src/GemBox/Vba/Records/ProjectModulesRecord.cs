/*
 * Reads and writes a record with Id 15 and Size 2, followed by a 16-bit module count, a project
 * cookie record and that many module records. The count comes before the cookie on both read and
 * write, and the modules follow in list order.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Count = {Modules.Count}")]
    internal class ProjectModulesRecord : BaseIdSizeRecord<ProjectModulesRecord>
    {
        private static readonly Validator<ushort>.Equal idValidator = new("Id", 15);
        private static readonly Validator<uint>.Equal sizeValidator = new("Size", 2);

        public ProjectCookieRecord ProjectCookieRecord { get; set; }
        public IList<ModuleRecord> Modules { get; set; }

        public ProjectModulesRecord()
            : base(idValidator, sizeValidator) { }

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            var modulesCount = reader.ReadUInt16();

            ProjectCookieRecord = ProjectCookieRecord.Create(reader);

            // ToList forces every ModuleRecord to be read here, in order, before the method
            // returns. A lazy sequence would leave the reader at the wrong position.
            Modules = Enumerable.Range(0, modulesCount)
                .Select(_ => ModuleRecord.Create(reader))
                .ToList();
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            // Modules.Count is truncated to 16 bits, so the list must hold at most 65535 modules
            // for Read to get the same count back.
            writer.Write((ushort)Modules.Count);
            ProjectCookieRecord.Write(writer);

            foreach (var module in Modules)
                module.Write(writer);
        }

        public static ProjectModulesRecord CreateEmpty() => new()
        {
            Id = idValidator.Value,
            Size = sizeValidator.Value,
            Modules = new List<ModuleRecord>(),
            ProjectCookieRecord = ProjectCookieRecord.CreateEmpty()
        };
    }
}
