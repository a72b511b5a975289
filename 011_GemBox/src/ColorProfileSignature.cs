/// <summary>
/// Signatures that tell a linked color profile from an embedded one; no member is zero, so the
/// default value matches neither.
/// </summary>
internal enum ColorProfileSignature
{
	LCS_PROFILE_LINKED = 1279872587,
	LCS_PROFILE_EMBEDDED = 1296188740,
}
