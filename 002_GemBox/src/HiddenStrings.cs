// Hidden-string classes in the shape their callers use; the string resource is not part of this source, so nothing is decoded.
using System;

internal static class HiddenStringResource
{
    internal static InvalidOperationException Missing(string owner, int id) =>
        new InvalidOperationException(owner + ": string " + id + " comes from a string resource that is not part of this source.");
}

internal static class ResourceStrings
{
    public static string ResolveString(int id) => throw HiddenStringResource.Missing(nameof(ResourceStrings), id);

    public static string GetString(int id) => throw HiddenStringResource.Missing(nameof(ResourceStrings), id);
}

internal static class PdfResourceStrings
{
    public static string ResolveString(int id) => throw HiddenStringResource.Missing(nameof(PdfResourceStrings), id);

    public static string GetString(int id) => throw HiddenStringResource.Missing(nameof(PdfResourceStrings), id);

    public static string ValueCannotBeNegative => throw new InvalidOperationException("PdfResourceStrings.ValueCannotBeNegative comes from a string resource that is not part of this source.");

    public static string SignatureAppearanceLayerBounds => throw new InvalidOperationException("PdfResourceStrings.SignatureAppearanceLayerBounds comes from a string resource that is not part of this source.");
}

internal static class EncryptedStrings
{
    public static string Get(int id) => throw HiddenStringResource.Missing(nameof(EncryptedStrings), id);
}
