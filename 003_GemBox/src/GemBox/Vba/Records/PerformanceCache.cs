/*
 * Holds raw cache bytes whose length is not stored in the record. Read takes exactly ModuleOffset
 * bytes, so ModuleOffset must be set first, and Write emits Cache with no prefix.
 */
using GemBox.IO;

namespace GemBox.Vba.Records
{
    internal class PerformanceCache : BaseVbaObject<PerformanceCache>
    {
        public uint ModuleOffset { get; set; }
        
        public byte[] Cache { get; set; }

        public PerformanceCache()
            : this(0) { }

        public PerformanceCache(uint moduleOffset) =>
            ModuleOffset = moduleOffset;

        /// <summary>
        /// A new cache has offset 0 and an empty array, so reading into it takes no bytes.
        /// </summary>
        public static PerformanceCache CreateEmpty() => new(0)
        {
            Cache = Empty<byte>.Array
        };

        public override void Read(ExtendedBinaryReader reader) =>
            Cache = reader.ReadBytes((int)ModuleOffset);

        public override void Write(ExtendedBinaryWriter writer) =>
            writer.Write(Cache);
    }
}
