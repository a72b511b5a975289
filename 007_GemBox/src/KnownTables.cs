/// <summary>
/// Builds, once in the static constructor, a lookup from image, PDF and CSV MIME types to file
/// extensions and publishes it as Lookup.
/// </summary>
internal static class KnownTables
{
    public static readonly OidMap Lookup;

    static KnownTables()
    {
        OidMap map = new OidMap();
        map.Add("image/jpeg", ".jpeg");
        map.Add("image/jpg", ".jpg");
        map.Add("image/png", ".png");
        map.Add("image/gif", ".gif");
        // Both TIFF types map to ".tif", while "image/jpeg" and "image/jpg" keep separate
        // extensions.
        map.Add("image/tiff", ".tif");
        map.Add("image/x-tiff", ".tif");
        map.Add("application/pdf", ".pdf");
        map.Add("text/csv", ".csv");
        Lookup = map.Build();
    }
}
