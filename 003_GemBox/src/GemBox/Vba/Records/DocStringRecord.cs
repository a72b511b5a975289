/*
 * Reads and writes a record holding one text twice, first in the reader's current encoding and
 * then as UTF-16. Like the other string records it derives from BaseIdRecord and reads two
 * length-prefixed strings with a fixed reserved UInt16 between them. The first byte count may be
 * at most 2000 and the UTF-16 count must be even. CreateEmpty yields two empty strings.
 */
using GemBox.IO;

using System.Diagnostics;
using System.Text;

namespace GemBox.Vba.Records
{
    [DebuggerDisplay("DocString = {DocString}, DocStringUnicode = {DocStringUnicode}")]
    internal class DocStringRecord : BaseIdRecord<DocStringRecord>
    {
        #region Instance Members

        private static readonly Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 0x0005);

        private static readonly Validator<uint>.MaxInclusive sizeOfDocStringValidator
            = new Validator<uint>.MaxInclusive("Reserved", 2000);

        private static readonly Validator<ushort>.Equal reservedValidator = new Validator<ushort>.Equal("Reserved", 0x0040);

        private static readonly Validator<uint>.Even sizeOfDocStringUnicodeValidator
            = new Validator<uint>.Even("SizeOfDocStringUnicode");

        #endregion

        #region Instance Properties

        public string DocString { get; set; }

        public string DocStringUnicode { get; set; }

        #endregion

        #region Constructors

        public DocStringRecord() : base(idValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {

            // The size is checked against the 2000-byte maximum before that many bytes are decoded
            // with the reader's current Encoding.
            uint sizeOfDocString = reader.ReadUInt32().Validate(sizeOfDocStringValidator);
            this.DocString = reader.ReadString(sizeOfDocString);

            reader.ReadUInt16().Validate(reservedValidator);

            // The count must be even because each UTF-16 code unit takes two bytes. For example, 8
            // bytes give 4 characters.
            uint sizeOfDocStringUnicode = reader.ReadUInt32().Validate(sizeOfDocStringUnicodeValidator);
            this.DocStringUnicode = reader.ReadString(sizeOfDocStringUnicode, Encoding.Unicode);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {

            // The length prefixes are written in the same positions where ReadInternal reads its
            // size fields. The reserved UInt16 is taken from its validator's expected value.
            writer.WriteString(this.DocString, writeLength: true);
            writer.Write(reservedValidator.Value);
            writer.WriteString(this.DocStringUnicode, Encoding.Unicode, true);
        }

        #endregion

        #region Static Methods

        public static DocStringRecord CreateEmpty()
            => new DocStringRecord()
            {
                Id = idValidator.Value,
                DocString = string.Empty,
                DocStringUnicode = string.Empty
            };

        #endregion
    }
}
