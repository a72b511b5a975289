// Hidden-string lookups in the shape their callers use: the string resource is not part of this source, so each lookup throws.
using System;

internal static class HiddenStrings
{
	internal static Exception Missing(int id) =>
		new InvalidOperationException("String " + id + " is kept in a string resource that is not part of this source.");
}

internal static class StringTable
{
	internal static string GetLabel(int id) => throw HiddenStrings.Missing(id);

	internal static string avjf(int id) => throw HiddenStrings.Missing(id);
}

internal static class Class15
{
	internal static string smethod_0(int id) => throw HiddenStrings.Missing(id);
}
