// Hidden-string lookups in the shape their callers use: the string resources are not part of this source, so each lookup throws.
using System;

internal static class HiddenStrings
{
    internal static Exception Missing(int id) =>
        new InvalidOperationException("String " + id + " is kept in a string resource that is not part of this source.");
}

internal static partial class StringTable
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);

    internal static string hjl(int id) => throw HiddenStrings.Missing(id);
}

internal static class ChunkTypeName
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);

    internal static string agwg(int id) => throw HiddenStrings.Missing(id);
}

internal static class ResourceLookup
{
    internal static string GetString(int id) => throw HiddenStrings.Missing(id);

    internal static string jym(int id) => throw HiddenStrings.Missing(id);
}

internal static class Strings
{
    internal static string jho(int id) => throw HiddenStrings.Missing(id);
}

internal static class NameLookup
{
    internal static string moo(int id) => throw HiddenStrings.Missing(id);
}

internal static class ChunkSignature
{
    internal static string Get(int id) => throw HiddenStrings.Missing(id);
}
