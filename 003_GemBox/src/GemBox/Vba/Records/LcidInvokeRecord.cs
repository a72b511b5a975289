/*
 * Reads and writes a fixed-size record holding one 4-byte locale value: Id 0x0014, Size 4, then
 * the UInt32. Reading accepts only the single value its validator expects, and CreateEmpty fills
 * in that same value, so a created record reads back without failing.
 */
using GemBox.IO;

using System.Diagnostics;

namespace GemBox.Vba.Records
{
    [DebuggerDisplay("LcidInvoke = {LcidInvoke}")]
    internal class LcidInvokeRecord : BaseIdSizeRecord<LcidInvokeRecord>
    {
        #region Instance Members

        private static readonly Validator<ushort>.Equal idValidator = new Validator<ushort>.Equal("Id", 0x0014);

        private static readonly Validator<uint>.Equal sizeValidator = new Validator<uint>.Equal("Size", 4);

        private static readonly Validator<uint>.Equal lcidInvokeValidator = new Validator<uint>.Equal("LcidInvoke", 1033);

        #endregion

        #region Instance Properties

        public uint LcidInvoke { get; set; }

        #endregion

        #region Constructors

        public LcidInvokeRecord() : base(idValidator, sizeValidator)
        {
        }

        #endregion

        #region Instance Methods

        protected override void ReadInternal(ExtendedBinaryReader reader)
        {
            // The value is checked on read, so any value other than 1033 fails validation here.
            this.LcidInvoke = reader.ReadUInt32().Validate(lcidInvokeValidator);
        }

        protected override void WriteInternal(ExtendedBinaryWriter writer)
        {
            writer.Write(this.LcidInvoke);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// All three fields come from their validators' expected values, so a record built here
        /// passes the checks that ReadInternal applies.
        /// </summary>
        public static LcidInvokeRecord CreateEmpty()
            => new LcidInvokeRecord()
            {
                Id = idValidator.Value,
                Size = sizeValidator.Value,
                LcidInvoke = lcidInvokeValidator.Value
            };

        #endregion
    }
}
