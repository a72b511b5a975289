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

internal static class StringDecoder
{
	internal static string bfzi(int id) => throw StringTable.Missing(id);
}

internal static class ResourceStrings
{
	internal static string GetString(int id) => throw StringTable.Missing(id);
	internal static string trt(int id) => throw StringTable.Missing(id);
	internal static string pcv(int id) => throw StringTable.Missing(id);
}

internal static class MessageStrings
{
	internal static string aiqn(int id) => throw StringTable.Missing(id);
}

internal static class StringResolver
{
	internal static string GetString(int id) => throw StringTable.Missing(id);
}

internal static class ResourceText
{
	internal static string GetString(int id) => throw StringTable.Missing(id);
}

internal static class NameResolver
{
	internal static string oir(int id) => throw StringTable.Missing(id);
}

internal static class MessageText
{
	internal static string Get(int id) => throw StringTable.Missing(id);
}

internal static class LocalizedStrings
{
	internal static string iak(int id) => throw StringTable.Missing(id);
}

internal static class EncodedStrings
{
	internal static string Get(int id) => throw StringTable.Missing(id);
}
