/// <summary>
/// Selects between two DSA encoding kinds, stored as the integers 0 and 1.
/// </summary>
internal enum DsaEncodingKind : int
{
	Plain = 0,
	Standard = 1,
}
