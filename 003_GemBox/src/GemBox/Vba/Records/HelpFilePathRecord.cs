/*
 * Reads and writes a record holding two help file path strings, each with a length prefix and
 * separated by a fixed reserved UInt16. The first byte count may be at most 260, and the second
 * must equal the first. Both strings use the reader's current encoding. CreateEmpty gives two
 * empty paths.
 */
using GemBox.IO;

using System.Diagnostics;

namespace GemBox.Vba.Records
{
    [DebuggerDisplay("HelpFile1 = {HelpFile1}, HelpFile2 = {HelpFile2}")]
    internal class HelpFilePathRecord : BaseIdRecord<HelpFilePathRecord>
    {
        #region Instance Members

        private static readonly Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 6);

        private static readonly Validator<ushort>.Equal reservedValidator = new Validator<ushort>.Equal("Reserved", 0x003D);

        private static readonly Validator<uint>.MaxInclusive maxSizeOfHelpFile1Validator
            = new Validator<uint>.MaxInclusive("SizeOfHelpFile1", 260);

        #endregion

        #region Instance Properties

        public string HelpFile1 { get; set; }

        public string HelpFile2 { get; set; }

        #endregion

        #region Constructors

        public HelpFilePathRecord() : base(idValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {

            // The 260-byte limit is applied before any text is read, so an oversized count is
            // rejected before its bytes are consumed.
            uint sizeOfHelpFile1 = reader.ReadUInt32().Validate(maxSizeOfHelpFile1Validator);
            this.HelpFile1 = reader.ReadString(sizeOfHelpFile1);

            reader.ReadUInt16().Validate(reservedValidator);

            // This validator is built on each call because its expected value is the first size
            // just read. For example, a first size of 12 requires the second size to be 12 too.
            Validator<uint>.Equal sizeOfHelpFile1Validator = new Validator<uint>.Equal("SizeOfHelpFile2", sizeOfHelpFile1);
            uint sizeOfHelpFile2 = reader.ReadUInt32().Validate(sizeOfHelpFile1Validator);
            // Unlike the records with a UTF-16 copy, this second string also uses the reader's
            // current Encoding.
            this.HelpFile2 = reader.ReadString(sizeOfHelpFile2);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {

            writer.WriteString(this.HelpFile1, writeLength: true);
            writer.Write(reservedValidator.Value);
            writer.WriteString(this.HelpFile2, writeLength: true);
        }

        #endregion

        #region Static Methods

        public static HelpFilePathRecord CreateEmpty()
            => new HelpFilePathRecord()
            {
                Id = idValidator.Value,
                HelpFile1 = string.Empty,
                HelpFile2 = string.Empty
            };

        #endregion
    }
}
