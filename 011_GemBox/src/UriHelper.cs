/*
 * String helpers for URIs and paths: conversion, escaping, prefix checks, last segment and query
 * parsing, plus an exception for strings that are not valid absolute URIs.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

internal static class UriHelper
{
    private static readonly char[] QuerySplitChars = new char[] { '&' };
    private static readonly char[] LocalPathSplitChars = new char[] { '/', '\\' };

    public static Uri ToUri(string value)
    {
        // A lone backslash becomes the C: drive root so Uri can parse it as an absolute path.
        if (value == "\\")
            value = @"C:\";

        return new Uri(value);
    }

    public static string EscapeUri(string value)
    {
        return Uri.EscapeUriString(value);
    }

    public static string UnescapeUri(string value)
    {
        return Uri.UnescapeDataString(value);
    }

    public static string GetLocalPathWithFragment(string uriString)
    {
        // Only absolute URIs are accepted; anything else returns null.
        if (!Uri.TryCreate(uriString, UriKind.Absolute, out var uri))

            return null;

        return UnescapeUri(uri.LocalPath + uri.Fragment);
    }

    public static string NormalizeUri(string uriString)
    {
        if (!Uri.TryCreate(uriString, UriKind.RelativeOrAbsolute, out var uri))

            return null;

        return EscapeUri(uri.ToString());
    }

    public static bool HasRootPrefix(string uriString)
    {
        // Ordinal and case-sensitive, so "c:\" does not match.
        return uriString.StartsWith(@"C:\", StringComparison.Ordinal);
    }

    public static bool IsLocalPrefix(string uriString)
    {
        return uriString.StartsWith(@"http://", StringComparison.Ordinal)
            || uriString.StartsWith(@"https://", StringComparison.Ordinal);
    }

    public static bool HasFileExtension(string fileName)
    {
        // Looks for a dot in the last five characters: "report.docx" checks ".docx" and is true,
        // while "notes/readme" checks "eadme" and is false.
        return fileName[Math.Max(0, fileName.Length - 5)..].Contains('.');
    }

    /// <summary>
    /// Gets the last path segment of <paramref name="uriString"/>.
    /// </summary>
    public static string GetLastSegment(string uriString)
    {
        int index = uriString.LastIndexOfAny(LocalPathSplitChars);

        // Null when there is no separator or the string ends with one, as in "a/b/"; "a\b.txt"
        // gives "b.txt".
        if (index < 0 || index >= uriString.Length - 1)
            return null;

        return uriString[(index + 1)..];
    }

    public static string GetQuery(string uriString)
    {
        int index = uriString.IndexOf('?');

        // Returns everything after the first '?'; "x?" and strings without '?' give null.
        if (index < 0 || index == uriString.Length - 1)
            return null;

        return uriString[(index + 1)..];
    }

    public static IEnumerable<KeyValuePair<string, string>> ParseQuery(string uriString)
    {
        string query = GetQuery(uriString);
        if (query == null)
            yield break;

        string[] parts = query.Split(QuerySplitChars, StringSplitOptions.RemoveEmptyEntries);
        foreach (string part in parts)
        {
            int indexEq = part.IndexOf('=');
            // Parts without '=' or with an empty value are skipped, and empty parts are dropped by
            // the split: "a=1&&b=&c=2=3" yields (a, 1) and (c, "2=3").
            if (indexEq < 0 || indexEq == part.Length - 1)
                continue;

            yield return new KeyValuePair<string, string>(part[..indexEq], part[(indexEq + 1)..]);
        }
    }
}

[Serializable]
internal sealed class ValidationException : Exception
{
    public ValidationException(string uriString) : base(uriString + " is not a valid absolute URI.")
    {
    }

    private ValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
