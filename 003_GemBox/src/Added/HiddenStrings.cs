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

	internal static string GetString(int id) => throw HiddenStrings.Missing(id);

	internal static string Get(int id) => throw HiddenStrings.Missing(id);
}

internal static class ResourceStrings
{
	internal static string Get(int id) => throw HiddenStrings.Missing(id);

	internal static string GetString(int id) => throw HiddenStrings.Missing(id);

	internal static string GetLabel(int id) => throw HiddenStrings.Missing(id);

	internal static string akon(int id) => throw HiddenStrings.Missing(id);
}

internal static class ChunkNames
{
	internal static string GetString(int id) => throw HiddenStrings.Missing(id);

	internal static string apnt(int id) => throw HiddenStrings.Missing(id);
}

internal static class Class15
{
	internal static string smethod_0(int id) => throw HiddenStrings.Missing(id);
}

internal static class ljm
{
	internal static string cpwm(int id) => throw HiddenStrings.Missing(id);
}

internal static class fbk
{
	internal static string anch(int id) => throw HiddenStrings.Missing(id);
}

internal static class gbe
{
	internal static string apvl(int id) => throw HiddenStrings.Missing(id);
}

internal static class dym
{
	internal static string atny(int id) => throw HiddenStrings.Missing(id);
}

internal static class bgn
{
	internal static string tjn(int id) => throw HiddenStrings.Missing(id);
}

internal static class mhx
{
	internal static string cwoa(int id) => throw HiddenStrings.Missing(id);
}
