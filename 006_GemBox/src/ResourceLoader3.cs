/// <summary>
/// Reads a named manifest resource from this assembly once, then returns the cached bytes.
/// </summary>
internal static class ResourceLoader3
{
    private static volatile byte[] cachedBytes;
    public static byte[] GetResourceBytes()
    {
        ResourceLoader3.cachedBytes ??= ResourceReader.ReadManifestResource(typeof(ResourceLoader3).Assembly, ResourceStrings.GetString(-1865142428));
        return ResourceLoader3.cachedBytes;
    }
}
