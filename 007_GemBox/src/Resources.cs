// Hidden-string class: the string resource these members name is not part of this source, so each one throws.
internal static class Resources
{
	private static string Missing(string name) => throw new System.NotSupportedException("String Resources." + name + ": the string resource is not part of this source.");

	public static string HexGuide => Missing(nameof(HexGuide));

	public static string RefreshTokenPrefix => Missing(nameof(RefreshTokenPrefix));
}
