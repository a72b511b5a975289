/// <summary>
/// Crypt filter modes; only Unknown, the zero default, carries a CMapInfo attribute, with null.
/// </summary>
internal enum CryptFilterMode : int
{
    [CMapInfo(null, false)]
    Unknown = 0,
    Identity = 1,
    StdCF = 2,
}
