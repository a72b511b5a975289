/*
 * Entry carrying a tag, checksum, offset and length, all passed unchanged to ObjectEntry.
 */
#nullable disable
internal sealed class VersionedResource : ObjectEntry
{
    public VersionedResource(string tag, uint checksum, uint offset, uint length)
        : base(tag, checksum, offset, length)
    {
    }
}
#nullable restore
