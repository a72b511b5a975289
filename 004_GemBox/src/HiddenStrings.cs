// Hidden-string lookups in the shape their callers use: the string resource is not part of this source, so each lookup throws.
using System;

internal static class HiddenStrings
{
    internal static Exception Missing(string name) =>
        new InvalidOperationException("String " + name + " is kept in a string resource that is not part of this source.");
}

internal static class StringTable
{
    internal static string lt(int id) => throw HiddenStrings.Missing(id.ToString());

    internal static string ed(int id) => throw HiddenStrings.Missing(id.ToString());
}

internal static class ProtocolStrings
{
    internal static string abb(int id) => throw HiddenStrings.Missing(id.ToString());
}

// Named constants whose values sit in the same string resource.
internal static class Constants
{
    internal static string EnvironmentVariableName => throw HiddenStrings.Missing(nameof(EnvironmentVariableName));

    internal static string ChromeExeName => throw HiddenStrings.Missing(nameof(ChromeExeName));

    internal static string PdfUtilityFolder => throw HiddenStrings.Missing(nameof(PdfUtilityFolder));
}
