/*
 * Groups the project-level records and reads or writes them back to back in a fixed order. The
 * order is system kind, optional compatibility version, LCID, LCID invoke, code page, name, doc
 * string, help file path, help context, library flags, version, and optional constants. There is
 * no lookup by id, so Read and Write must list the records in the same sequence, and Write skips
 * the optional ones when they are null. CreateEmpty fills every slot, including both optional
 * ones, with its own empty record.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    internal class ProjectInformationRecord : BaseVbaObject<ProjectInformationRecord>
    {
        public SysKindRecord SysKind { get; set; }
        public CompatVersionRecord CompatVersion { get; set; }
        public LcidRecord Lcid { get; set; }
        public LcidInvokeRecord LcidInvoke { get; set; }
        public CodePageRecord CodePage { get; set; }
        public ProjectNameRecord Name { get; set; }
        public DocStringRecord DocString { get; set; }
        public HelpFilePathRecord HelpFilePath { get; set; }
        public HelpContextRecord HelpContext { get; set; }
        public LibFlagsRecord LibFlags { get; set; }
        public VersionRecord Version { get; set; }
        public ConstantsRecord Constants { get; set; }

        public static ProjectInformationRecord CreateEmpty() => new()
        {
            SysKind = SysKindRecord.CreateEmpty(),
            CompatVersion = CompatVersionRecord.CreateEmpty(),
            Lcid = LcidRecord.CreateEmpty(),
            LcidInvoke = LcidInvokeRecord.CreateEmpty(),
            CodePage = CodePageRecord.CreateEmpty(),
            Name = ProjectNameRecord.CreateEmpty(),
            DocString = DocStringRecord.CreateEmpty(),
            HelpFilePath = HelpFilePathRecord.CreateEmpty(),
            HelpContext = HelpContextRecord.CreateEmpty(),
            LibFlags = LibFlagsRecord.CreateEmpty(),
            Version = VersionRecord.CreateEmpty(),
            Constants = ConstantsRecord.CreateEmpty()
        };

        public override void Read(ExtendedBinaryReader reader)
        {
            SysKind = SysKindRecord.Create(reader);
            // CompatVersion and Constants are the only records read with CreateOptional; all the
            // others are read with Create.
            CompatVersion = CompatVersionRecord.CreateOptional(reader);
            Lcid = LcidRecord.Create(reader);
            LcidInvoke = LcidInvokeRecord.Create(reader);
            CodePage = CodePageRecord.Create(reader);
            Name = ProjectNameRecord.Create(reader);
            DocString = DocStringRecord.Create(reader);
            HelpFilePath = HelpFilePathRecord.Create(reader);
            HelpContext = HelpContextRecord.Create(reader);
            LibFlags = LibFlagsRecord.Create(reader);
            Version = VersionRecord.Create(reader);
            Constants = ConstantsRecord.CreateOptional(reader);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            SysKind.Write(writer);
            // A null optional record writes nothing, but every other property must be non-null
            // here.
            CompatVersion?.Write(writer);
            Lcid.Write(writer);
            LcidInvoke.Write(writer);
            CodePage.Write(writer);
            Name.Write(writer);
            DocString.Write(writer);
            HelpFilePath.Write(writer);
            HelpContext.Write(writer);
            LibFlags.Write(writer);
            Version.Write(writer);
            Constants?.Write(writer);
        }
    }
}
