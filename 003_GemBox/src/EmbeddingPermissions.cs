/// <summary>
/// Every nonzero value is a distinct power of two; Installable is zero and the default.
/// </summary>
internal enum EmbeddingPermissions : int
{
    Installable = 0,
    RestrictedLicense = 2,
    PreviewAndPrint = 4,
    Editable = 8,
    NoSubsetting = 256,
    BitmapsOnly = 512,
}
