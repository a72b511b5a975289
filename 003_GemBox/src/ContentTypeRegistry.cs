/*
 * Answers content-type questions in two ways. The generic overloads for IConvertible values
 * delegate to the per-type EnumDescriptionCache<T>.Instance. The string overloads look the content
 * type up in the shared Descriptions dictionary. Descriptions starts empty here, so string lookups
 * only find entries that other code adds.
 */
using System;
using System.Collections.Generic;

internal static class ContentTypeRegistry
{
    /// <summary>
    /// Keys use the default string comparer, so matching is ordinal and case-sensitive, and a null
    /// key makes TryGetValue throw.
    /// </summary>
    internal static readonly IDictionary<string, GemBox.DrawingML.ContentTypeDescriptionAttribute> Descriptions = new Dictionary<string, GemBox.DrawingML.ContentTypeDescriptionAttribute>();

    public static string ToInvariantString<T>(T value) where T : IConvertible
    {
        return EnumDescriptionCache<T>.Instance.ToInvariantString(value);
    }

    public static bool IsCompressible<T>(T value) where T : IConvertible
    {
        return EnumDescriptionCache<T>.Instance.IsCompressible(value);
    }

    public static bool IsCompressible(string contentType)
    {
        // An unregistered content type counts as not compressible instead of failing.
        if (!Descriptions.TryGetValue(contentType, out GemBox.DrawingML.ContentTypeDescriptionAttribute description))
            return false;

        return description.ShouldCompress;
    }

    public static string GetFileExtension<T>(T value) where T : IConvertible
    {
        return EnumDescriptionCache<T>.Instance.GetFileExtension(value);
    }

    public static string GetFileExtension(string contentType)
    {
        // An unregistered content type yields null rather than an exception.
        if (!Descriptions.TryGetValue(contentType, out GemBox.DrawingML.ContentTypeDescriptionAttribute description))
            return null;

        return description.FileNameExtension;
    }

    public static T ParseValue<T>(string text) where T : IConvertible
    {
        return EnumDescriptionCache<T>.Instance.Parse(text);
    }

    public static T ParseValueOrDefault<T>(string text) where T : IConvertible
    {
        return EnumDescriptionCache<T>.Instance.ParseOrDefault(text);
    }
}
