/*
 * Reads and writes a stream with a 7-byte header followed by an opaque performance cache. The
 * header holds Reserved1 (2 bytes), Version (2), Reserved2 (1) and Reserved3 (2). Reserved1 and
 * Reserved2 are discarded on read and replaced by fixed constants on write, while Version and
 * Reserved3 round-trip. CreateEmpty gives Version 0xFFFF and an empty cache.
 */
using GemBox.IO;

using System.Runtime.InteropServices;

using static GemBox.Validator<ushort>;

namespace GemBox.Vba.Streams
{
    internal class VbaProjectStream : BaseVbaObject<VbaProjectStream>
    {
        #region Instance Properties

        public ushort Version { get; set; } = 0xFFFF;

        public ushort Reserved3 { get; set; }

        public byte[] PerformanceCache { get; set; } = Empty<byte>.Array;

        #endregion

        #region Static Members

        public static VbaProjectStream CreateEmpty()
            => new VbaProjectStream();

        #endregion

        #region Instance Members

        public override void Read(ExtendedBinaryReader reader)
        {

            _ = reader.ReadUInt16(); // Reserved1
            this.Version = reader.ReadUInt16();
            _ = reader.ReadByte(); // Reserved2
            this.Reserved3 = reader.ReadUInt16();
            // Takes every byte after the 7-byte header, assuming the read started at the beginning
            // of a stream that holds only this data. For example, a 100-byte stream gives a
            // 93-byte cache.
            this.PerformanceCache = reader.ReadBytes((int)reader.BaseStream.Length - 7);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {

            // Reserved1 and Reserved2 are written as fixed values rather than the ones read, so
            // only Version, Reserved3 and the cache carry over.
            writer.Write((ushort)25036); // Reserved1
            writer.Write(this.Version);
            writer.Write((byte)255); // Reserved2
            writer.Write(this.Reserved3);
            writer.Write(this.PerformanceCache);
        }

        #endregion
    }
}
