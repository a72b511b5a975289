/*
 * Reads and writes a license stream: a 16-bit version, a 32-bit record count, then that many
 * LicenseInfoRecord entries. Write takes the count from the list itself, so the stored count
 * always matches the records written.
 */
using System.Collections.Generic;

using GemBox.IO;
using GemBox.Vba.Records;

namespace GemBox.Vba.Streams
{
    #region ProjectLkStream

    internal class ProjectLkStream : BaseVbaObject<ProjectLkStream>
    {
        #region Constructors

        public static ProjectLkStream CreateEmpty()
            => new ProjectLkStream();

        #endregion

        #region Properties

        public ushort Version { get; set; }

        public IList<LicenseInfoRecord> LicenseInfoRecords { get; set; }
            = new List<LicenseInfoRecord>();

        #endregion

        #region Methods

        #region Read / Write

        public override void Read(ExtendedBinaryReader reader)
        {
            Version = reader.ReadUInt16();
            var count = reader.ReadUInt32();

            // The loop runs as many times as the count read from the data and appends to the
            // existing list, so calling Read on an instance that already holds records adds to
            // them.
            for (int i = 0; i < count; i++)
                LicenseInfoRecords.Add(Create<LicenseInfoRecord>(reader));
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            writer.Write(Version);
            writer.Write((uint)LicenseInfoRecords.Count);

            foreach (var item in LicenseInfoRecords)
                item.Write(writer);
        }

        #endregion

        #endregion
    }

    #endregion
}
