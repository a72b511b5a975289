/// <summary>
/// Lists two transparency modes numbered from 1, so 0 is not a member.
/// </summary>
internal enum TransparencyMode
{
	TRANSPARENT = 1,
	OPAQUE
}
