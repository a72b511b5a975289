// Hidden-string accessors in the shape their callers use; the encrypted string resource is not part of this source, so each call throws.
using System;

internal abstract partial class StringTable
{
	internal static string bvwc(int id) => throw Missing(id);
	internal static string GetString(int id) => throw Missing(id);
	internal static string Get(int id) => throw Missing(id);
	internal static string aowo(int id) => throw Missing(id);
	internal static string ajmi(int id) => throw Missing(id);
	internal static string hvq(int id) => throw Missing(id);
	internal static string aonk(int id) => throw Missing(id);

	internal static Exception Missing(int id) => new InvalidOperationException("String resource " + id + " is not part of this source.");
}

internal static class StringLookup
{
	internal static string ogo(int id) => throw StringTable.Missing(id);
	internal static string Get(int id) => throw StringTable.Missing(id);
	internal static string GetString(int id) => throw StringTable.Missing(id);
}

internal static class StringResources
{
	internal static string sic(int id) => throw StringTable.Missing(id);
	internal static string txe(int id) => throw StringTable.Missing(id);
	internal static string Get(int id) => throw StringTable.Missing(id);
}

internal static partial class Resources
{
	internal static string apvr(int id) => throw StringTable.Missing(id);
}
