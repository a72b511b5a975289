/*
 * Reads and writes a fixed-size record holding one 4-byte compatibility value: Id 74, Size 4, then
 * the UInt32, ten bytes in all. Id and Size pass through the validated setters of
 * BaseIdSizeRecord, while CompatVersion itself is read and written with no check.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    [System.Diagnostics.DebuggerDisplay("CompatVersion = {CompatVersion}")]
    internal class CompatVersionRecord : BaseIdSizeRecord<CompatVersionRecord>
    {
        #region Instance Members

        private static readonly Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 74);

        private static readonly Validator<uint>.Equal sizeValidator = new Validator<uint>.Equal("Size", 4);

        #endregion

        #region Instance Properties

        public uint CompatVersion { get; set; }

        #endregion

        #region Constructors

        public CompatVersionRecord() : base(idValidator, sizeValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            this.CompatVersion = reader.ReadUInt32();
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            writer.Write(this.CompatVersion);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds a record that passes its own validators because Id and Size come from their
        /// expected values. The compatibility value is set to 4.
        /// </summary>
        public static CompatVersionRecord CreateEmpty()
            => new CompatVersionRecord()
            {
                Id = idValidator.Value,
                Size = sizeValidator.Value,
                CompatVersion = 0x00000004
            };

        #endregion
    }
}
