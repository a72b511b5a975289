/*
 * Reads and writes a record that holds the same text twice, once in the reader's current encoding
 * and once as UTF-16. It has no single Size field, so it derives from BaseIdRecord and reads two
 * length-prefixed strings separated by a fixed reserved UInt16. The byte counts are checked on
 * read: at most 1015 for the first and an even count for the UTF-16 one. CreateEmpty yields two
 * empty strings.
 */
using GemBox.IO;

using System.Diagnostics;
using System.Text;

namespace GemBox.Vba.Records
{
    [DebuggerDisplay("Constants = {Constants}, ConstantsUnicode = {ConstantsUnicode}")]
    internal class ConstantsRecord : BaseIdRecord<ConstantsRecord>
    {
        #region Instance Members

        private static readonly Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 0x000C);

        private static readonly Validator<ushort>.Equal reservedValidator = new Validator<ushort>.Equal("Reserved", 0x003C);

        private static readonly Validator<uint>.MaxInclusive sizeOfConstantsValidator
            = new Validator<uint>.MaxInclusive("SizeOfConstants", 1015);

        private static readonly Validator<uint>.Even sizeOfConstantsUnicodeValidator
            = new Validator<uint>.Even("SizeOfConstantsUnicode");

        #endregion

        #region Instance Properties

        public string Constants { get; set; }

        public string ConstantsUnicode { get; set; }

        #endregion

        #region Constructors

        public ConstantsRecord() : base(idValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {

            // The size is checked against the 1015-byte maximum, and then that many bytes are
            // decoded with the reader's current Encoding. For example, a size of 5 reads 5 bytes.
            uint sizeOfConstants = reader.ReadUInt32().Validate(sizeOfConstantsValidator);
            this.Constants = reader.ReadString(sizeOfConstants);

            reader.ReadUInt16().Validate(reservedValidator);

            // UTF-16 uses two bytes per code unit, which is why the count must be even. A size of
            // 10 reads 5 characters.
            uint sizeOfConstantsUnicode = reader.ReadUInt32().Validate(sizeOfConstantsUnicodeValidator);
            this.ConstantsUnicode = reader.ReadString(sizeOfConstantsUnicode, Encoding.Unicode);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {

            // Length prefixes are requested so the output mirrors the size fields that
            // ReadInternal consumes. The reserved value comes from its validator, so it always
            // matches what a read expects.
            writer.WriteString(this.Constants, writeLength: true);
            writer.Write(reservedValidator.Value);
            writer.WriteString(this.ConstantsUnicode, Encoding.Unicode, true);
        }

        #endregion

        #region Static Methods

        public static ConstantsRecord CreateEmpty()
            => new ConstantsRecord()
            {
                Id = idValidator.Value,
                Constants = string.Empty,
                ConstantsUnicode = string.Empty
            };

        #endregion
    }
}
