/// <summary>
/// Unsigned signatures that identify enhanced-metafile data and EPS data.
/// </summary>
internal enum MetafileSignature : uint
{
	ENHMETA_SIGNATURE = 1179469088u,
	EPS_SIGNATURE = 1179865157u,
}
