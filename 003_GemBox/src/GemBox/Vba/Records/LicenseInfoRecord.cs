/*
 * Reads and writes a record with no id header: a 16-byte class GUID, a 32-bit length, that many
 * license key bytes, then a 32-bit LicenseRequired value.
 */
using System;
using GemBox.IO;

namespace GemBox.Vba.Records
{
    using System.Diagnostics;

    [DebuggerDisplay("ClassId = {ClassId}, LicenseRequired = {LicenseRequired}")]
    internal class LicenseInfoRecord : BaseVbaObject<LicenseInfoRecord>
    {
        public Guid ClassId { get; set; }
        public byte[] LicenseKey { get; set; }
        public uint LicenseRequired { get; set; }

        public override void Read(ExtendedBinaryReader reader)
        {
            ClassId = reader.ReadGuid();
            var sizeOfLicenseKey = reader.ReadUInt32();
            // The length is read as a uint and cast to int before the key bytes are read.
            LicenseKey = reader.ReadBytes((int)sizeOfLicenseKey);
            LicenseRequired = reader.ReadUInt32();
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            writer.Write(ClassId.ToByteArray());
            // LicenseKey must be non-null here. Its length is written first so that Read takes the
            // same number of bytes back.
            writer.Write((uint)LicenseKey.Length);
            writer.Write(LicenseKey);
            writer.Write(LicenseRequired);
        }
    }
}
