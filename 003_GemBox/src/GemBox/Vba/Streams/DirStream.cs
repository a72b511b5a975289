/*
 * Parses and rebuilds the dir stream as a fixed sequence: information, references and modules
 * records, then a two-byte terminator and a four-byte reserved field. Read and Write walk the same
 * order, and the two closing constants come from the validators, so a written stream passes the
 * checks that Read applies. CreateEmpty fills all three records so Write can run on an instance
 * that was never read.
 */
using GemBox.IO;
using GemBox.Vba.Records;
using GemBox.Vba.Streams.ProjectStream;

namespace GemBox.Vba.Streams
{
    #region DirStream

    internal class DirStream : BaseVbaObject<DirStream>
    {
        #region Constructors

        #region Create

        public static DirStream CreateEmpty()
            => new()
            {
                InformationRecord = ProjectInformationRecord.CreateEmpty(),
                ReferencesRecord = ProjectReferencesRecord.CreateEmpty(),
                ModulesRecord = ProjectModulesRecord.CreateEmpty(),
            };

        #endregion

        #endregion

        #region Properties

        public ProjectInformationRecord InformationRecord { get; set; }

        public ProjectReferencesRecord ReferencesRecord { get; set; }

        public ProjectModulesRecord ModulesRecord { get; set; }

        #endregion

        #region Methods

        #region Read / Write

        /// <summary>
        /// The validator values are also the constants Write emits, which keeps the read check and
        /// the written bytes from drifting apart.
        /// </summary>
        private static readonly Validator<ushort>.Equal terminatorValidator = new("Terminator", 0x0010);
        private static readonly Validator<uint>.Equal reservedValidator = new("Reserved", 0x00000000);

        public override void Read(ExtendedBinaryReader reader)
        {
            InformationRecord = Create<ProjectInformationRecord>(reader);
            ReferencesRecord = Create<ProjectReferencesRecord>(reader);
            ModulesRecord = Create<ProjectModulesRecord>(reader);
            // Read must stop if the terminator or reserved field after the modules record differs
            // from the expected constants.
            reader.ReadUInt16().Validate(terminatorValidator);
            reader.ReadUInt32().Validate(reservedValidator);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            InformationRecord.Write(writer);
            ReferencesRecord.Write(writer);
            ModulesRecord.Write(writer);
            writer.Write(terminatorValidator.Value);
            writer.Write(reservedValidator.Value);
        }

        #endregion

        #endregion
    }

    #endregion
}
