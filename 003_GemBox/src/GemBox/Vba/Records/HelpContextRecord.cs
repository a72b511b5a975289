/*
 * Reads and writes a fixed-size record holding one 4-byte help context value: Id 7, Size 4, then
 * the UInt32, ten bytes in all. Only Id and Size are validated; any HelpContext value is accepted
 * on read.
 */
using GemBox.IO;

using System.Diagnostics;

namespace GemBox.Vba.Records
{
    [DebuggerDisplay("HelpContext = {HelpContext}")]
    internal class HelpContextRecord : BaseIdSizeRecord<HelpContextRecord>
    {
        #region Instance Members

        private static readonly Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 7);

        private static readonly Validator<uint>.Equal sizeValidator = new Validator<uint>.Equal("Size", 4);

        #endregion

        #region Instance Properties

        public uint HelpContext { get; set; }

        #endregion

        #region Constructors

        public HelpContextRecord() : base(idValidator, sizeValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            this.HelpContext = reader.ReadUInt32();
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            writer.Write(this.HelpContext);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Id and Size come from the validators' expected values, so the setters accept them. The
        /// help context starts at 0.
        /// </summary>
        public static HelpContextRecord CreateEmpty()
            => new HelpContextRecord()
            {
                Id = idValidator.Value,
                Size = sizeValidator.Value,
                HelpContext = 0
            };

        #endregion
    }
}
