/*
 * Reads and writes the record that carries a 2-byte code page: Id 3, Size 2, then the code page
 * value. Reading it also switches the reader's Encoding to that code page, so every string read
 * afterwards through the same reader is decoded with it. This record therefore has to be read
 * before records whose text uses that encoding.
 */
using GemBox.IO;

using System.Diagnostics;
using System.Text;

namespace GemBox.Vba.Records
{
    [DebuggerDisplay("CodePage = {CodePage}")]
    internal class CodePageRecord : BaseIdSizeRecord<CodePageRecord>
    {
        #region Instance Members

        private static Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 3);

        private static readonly Validator<uint>.Equal sizeValidator = new Validator<uint>.Equal("Size", 2);

        #endregion

        #region Instance Properties

        public ushort CodePage { get; set; }

        #endregion

        #region Constructors

        public CodePageRecord() : base(idValidator, sizeValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            this.CodePage = reader.ReadUInt16();
            // Encoding.GetEncoding throws for a code page the runtime cannot supply, so an
            // unsupported value stops the read here.
            reader.Encoding = Encoding.GetEncoding(this.CodePage);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            writer.Write(this.CodePage);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Id and Size are taken from the validators' expected values, so the validated setters
        /// accept them.
        /// </summary>
        public static CodePageRecord CreateEmpty()
            => new CodePageRecord()
            {
                Id = idValidator.Value,
                Size = sizeValidator.Value,
            CodePage = 1252
        };

        #endregion
    }
}
