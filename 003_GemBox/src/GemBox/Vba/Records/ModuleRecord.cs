/*
 * Groups the records that describe one module and reads or writes them in one fixed sequence. The
 * order is name, optional UTF-16 name, stream name, doc string, offset, help context, cookie,
 * type, then the optional read-only and private records. A 16-bit terminator of 43 and a 32-bit
 * reserved 0 close the group. Read and Write must keep the same order, because each record is read
 * straight after the previous one with no lookup by id.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("Name = {NameRecord.ModuleName}")]
    internal class ModuleRecord : BaseVbaObject<ModuleRecord>
    {
        private static readonly Validator<ushort>.Equal terminatorValidator = new("Terminator", 43);
        private static readonly Validator<uint>.Equal reservedValidator = new("Reserved", 0);

        public ModuleNameRecord NameRecord { get; set; }
        public ModuleNameUnicodeRecord NameUnicodeRecord { get; set; }
        public ModuleStreamNameRecord StreamNameRecord { get; set; }
        public ModuleDocStringRecord DocStringRecord { get; set; }
        public ModuleOffsetRecord OffsetRecord { get; set; }
        public ModuleHelpContextRecord HelpContextRecord { get; set; }
        public ModuleCookieRecord CookieRecord { get; set; }
        public ModuleTypeRecord TypeRecord { get; set; }
        public ModuleReadOnlyRecord ReadOnlyRecord { get; set; }
        public ModulePrivateRecord PrivateRecord { get; set; }

        /// <summary>
        /// ReadOnlyRecord and PrivateRecord stay null here, so a new module writes neither of them.
        /// </summary>
        public static ModuleRecord CreateEmpty() => new()
        {
            NameRecord = ModuleNameRecord.CreateEmpty(),
            NameUnicodeRecord = ModuleNameUnicodeRecord.CreateEmpty(),
            StreamNameRecord = ModuleStreamNameRecord.CreateEmpty(),
            DocStringRecord = ModuleDocStringRecord.CreateEmpty(),
            OffsetRecord = ModuleOffsetRecord.CreateEmpty(),
            HelpContextRecord = ModuleHelpContextRecord.CreateEmpty(),
            CookieRecord = ModuleCookieRecord.CreateEmpty(),
            TypeRecord = ModuleTypeRecord.CreateEmpty()
        };

        public override void Read(ExtendedBinaryReader reader)
        {
            NameRecord = ModuleNameRecord.Create(reader);
            // The Unicode name, read-only and private records are read with CreateOptional, and
            // Write skips each of them when it is null.
            NameUnicodeRecord = ModuleNameUnicodeRecord.CreateOptional(reader);
            StreamNameRecord = ModuleStreamNameRecord.Create(reader);
            DocStringRecord = ModuleDocStringRecord.Create(reader);
            OffsetRecord = ModuleOffsetRecord.Create(reader);
            HelpContextRecord = ModuleHelpContextRecord.Create(reader);
            CookieRecord = ModuleCookieRecord.Create(reader);
            TypeRecord = ModuleTypeRecord.Create(reader);
            ReadOnlyRecord = ModuleReadOnlyRecord.CreateOptional(reader);
            PrivateRecord = ModulePrivateRecord.CreateOptional(reader);
            // The terminator and the reserved value are checked but not kept; Write emits them
            // from the validators.
            reader.ReadUInt16().Validate(terminatorValidator);
            reader.ReadUInt32().Validate(reservedValidator);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            // Every non-optional record must be non-null here, since only the three optional ones
            // are written through a null check.
            NameRecord.Write(writer);
            NameUnicodeRecord?.Write(writer);
            StreamNameRecord.Write(writer);
            DocStringRecord.Write(writer);
            OffsetRecord.Write(writer);
            HelpContextRecord.Write(writer);
            CookieRecord.Write(writer);
            TypeRecord.Write(writer);
            ReadOnlyRecord?.Write(writer);
            PrivateRecord?.Write(writer);
            writer.Write(terminatorValidator.Value);
            writer.Write(reservedValidator.Value);
        }
    }
}
