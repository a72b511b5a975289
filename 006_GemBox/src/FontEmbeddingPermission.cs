/// <summary>
/// Font embedding permissions.
/// </summary>
internal enum FontEmbeddingPermission
{
    /// <summary>
    /// Values match the OpenType OS/2 fsType bits, so several may be set together.
    /// </summary>
    Installable = 0,
    RestrictedLicense = 2,
    PreviewAndPrint = 4,
    Editable = 8,
    NoSubsetting = 256,
    BitmapsOnly = 512
}
