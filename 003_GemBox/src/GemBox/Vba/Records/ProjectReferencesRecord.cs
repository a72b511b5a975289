/*
 * Reads project references until the next 16-bit value is 0x000F, which equals the Id of
 * ProjectModulesRecord, and writes the references back in list order. The end marker is only
 * peeked, so it stays in the stream, and Write emits no marker of its own.
 */
using System.Collections.Generic;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Count = {ReferenceArray.Count}")]
    internal class ProjectReferencesRecord : BaseVbaObject<ProjectReferencesRecord>
    {
        private static readonly Validator<ushort>.Equal endValidator = new(string.Empty, 0x000F);

        /// <summary>
        /// Read adds to this list, so reading into an instance that already holds references keeps
        /// those references first.
        /// </summary>
        public IList<ProjectReferenceRecord> ReferenceArray { get; set; } = new List<ProjectReferenceRecord>();

        /// <summary>
        /// A new project gets two registered references, each with a name record. The reference
        /// strings are passed to ReferenceRegisteredRecord.Create as they stand.
        /// </summary>
        public static ProjectReferencesRecord CreateEmpty() => new()
        {
            ReferenceArray = new List<ProjectReferenceRecord>
            {
                new()
                {
                    NameRecord = ReferenceNameRecord.Create("stdole"),
                    ReferenceRecord = ReferenceRegisteredRecord.Create("*\\G{00020430-0000-0000-C000-000000000046}#2.0#0#C:\\Windows\\System32\\stdole2.tlb#OLE Automation")
                },
                new()
                {
                    NameRecord = ReferenceNameRecord.Create("Office"),
                    ReferenceRecord = ReferenceRegisteredRecord.Create("*\\G{2DF8D04C-5BFA-101B-BDE5-00AA0044DE52}#2.0#0#C:\\Program Files\\Common Files\\Microsoft Shared\\OFFICE16\\MSO.DLL#Microsoft Office 16.0 Object Library")
                }
            }
        };

        public override void Read(ExtendedBinaryReader reader)
        {
            // Check tests the peeked value without consuming it, so each pass starts either at a
            // reference record or at the 0x000F that ends the list.
            while (!reader.PeekUInt16().Check(endValidator))
                ReferenceArray.Add(ProjectReferenceRecord.Create(reader));
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            foreach (var reference in ReferenceArray)
                reference.Write(writer);
        }
    }
}
