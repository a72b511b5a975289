// Hidden-string lookups in the shape their callers use: the string resource is not part of this source, so each lookup throws.
using System;

internal static class StringTable
{
	internal static string GetLabel(int id) => throw Missing(id);

	internal static string avjf(int id) => throw Missing(id);

	internal static string GetString(int id) => throw Missing(id);

	internal static string Get(int id) => throw Missing(id);

	private static Exception Missing(int id) =>
		new InvalidOperationException("String " + id + " is kept in a string resource that is not part of this source.");
}
