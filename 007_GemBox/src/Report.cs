// Hidden-string class: the string resource these members name is not part of this source, so each one throws.
internal static class Report
{
	private static string Missing(string name) => throw new System.NotSupportedException("String Report." + name + ": the string resource is not part of this source.");

	public static string PopStreamEmpty => Missing(nameof(PopStreamEmpty));
}
