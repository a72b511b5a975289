using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

internal static class TextHelpers
{
    /// <summary>
    /// Returns the character separator defined by the specified <see cref="IFormatProvider"/>.
    /// </summary>
    /// <remarks>
    /// If the provider uses <c>','</c> as decimal separator, this method returns <c>';'</c>. Otherwise, <c>','</c> is
    /// returned. This is done to prevent misinterpretations between decimal and element separators.
    /// </remarks>
    public static char GetListSeparator(this IFormatProvider provider)
    {
        NumberFormatInfo NumberFormatInfo = NumberFormatInfo.GetInstance(provider);
        // An empty decimal separator is treated as not a comma, so it yields a comma.
        if (NumberFormatInfo.NumberDecimalSeparator.Length > 0 && NumberFormatInfo.NumberDecimalSeparator[0] == ',')
        {
            return ';';
        }
        else
        {
            return ',';
        }
    }

    /// <summary>
    /// Checks whether the specified values are all equal to each other.
    /// </summary>
    public static bool AllEqual<T>(T[] values)
    {
        // Arrays with zero or one element always count as all equal.
        for (int i = 1; i < values.Length; i++)
        {
            if (!EqualityComparer<T>.Default.Equals(values[0], values[i]))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Swaps two values.
    /// </summary>
    public static void Swap<T>(ref T first, ref T second)
    {
        T temporary = first;
        first = second;
        second = temporary;
    }

    /// <summary>
    /// Replaces a part of a string within the boundaries.
    /// </summary>
    /// <param name="text">Main string to be searched in.</param>
    /// <param name="start">Beginning of the boundary.</param>
    /// <param name="end">End of the boundary.</param>
    /// <param name="replacement">New string to be placed between the boundaries.</param>
    public static string ReplaceBetween(string text, string start, string end, string replacement)
    {
        int startIndex = text.IndexOf(start, StringComparison.Ordinal);
        if (startIndex < 0)
        {
            return text;
        }

        // The end marker is searched for only after the whole start marker, so overlapping markers
        // do not match it.
        int endIndex = text.IndexOf(end, startIndex + start.Length, StringComparison.Ordinal);
        if (endIndex < 0)
        {
            return text;
        }

        // Both markers are kept and only the text between them changes; only the first pair is
        // replaced.
        return text.Substring(0, startIndex + start.Length) + replacement + text.Substring(endIndex);
    }

    /// <summary>
    /// Checks whether the specified <see cref="Type"/> or any its base type
    /// has an assembly qualified name which starts with one of the provided strings.
    /// </summary>
    public static bool InheritsFromAny(Type type, string[] prefixes)
    {
        foreach (string name in prefixes)
        {
            if (type.AssemblyQualifiedName!.StartsWith(name, StringComparison.Ordinal))
            {
                return true;
            }
        }

        // Recurses up the base type chain and returns false after the root type, whose base type
        // is null.
        if ((type = type.BaseType!) != null)
        {
            return InheritsFromAny(type, prefixes);
        }

        return false;
    }

    /// <summary>
    /// Checks if the string is whitespace.
    /// </summary>
    /// <remarks>
    /// An empty string is also considered whitespace.
    /// </remarks>
    public static bool IsWhiteSpaceOnly(string text)
    {
        foreach (char c in text)
        {
            if (!char.IsWhiteSpace(c))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Concatenates <see cref="string"/>s from the array and returns the result.
    /// </summary>
    public static string ConcatAll(string[] parts)
    {
        var c = new StringBuilder();
        foreach (string item in parts)
        {
            c.Append(item);
        }

        return c.ToString();
    }

    /// <summary>
    /// Initializes the property or field if it isn't initialized and returns the result.
    /// </summary>
    public static T GetOrCreate<T>([NotNull] ref T? target) where T : new()
    {
        if (target is null)
        {
            target = new T();
        }

        return target;
    }

    /// <summary>
    /// Converts the string for non-supported XML characters.
    /// </summary>
    public static string EscapeControlChars(string? text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        // Each match is replaced by its escape: fixed ones for the listed characters, and a
        // numeric one from the character code for any other.
        return Regex.Replace(text, StringTable.bvwc(-1061035471), static s =>
        {
            char c = s.Value[0];
            switch (c)
            {
                case '\x0000':
                    return StringTable.bvwc(-1060889189);
                case '\a':
                    return StringTable.bvwc(-1060889108);
                case '\b':
                    return StringTable.bvwc(-1060889115);
                case '\f':
                    return StringTable.bvwc(-1060889097);
                case '\n':
                    return StringTable.bvwc(-1060680284);
                case '\r':
                    return StringTable.bvwc(-1060680621);
                case '\t':
                    return StringTable.bvwc(-1060889090);
                case '\v':
                    return StringTable.bvwc(-1060680259);
                case ' ':
                    return StringTable.bvwc(-1060707010);
            }

            return string.Format(CultureInfo.InvariantCulture, StringTable.bvwc(-1061035486), Convert.ToInt32(c));
        });
    }

    /// <summary>
    /// Returns new string with removed characters that aren't supported by XML.
    /// </summary>
    /// <remarks>
    /// Returns the same string if none of the characters are changed.
    /// </remarks>
    public static string StripInvalidChars(string? text)
    {
        // Null or empty input is returned unchanged, so a null input comes back null.
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        StringBuilder? cachedStringBuilder = null;

        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];

            // The builder is created only at the first invalid character, so valid input allocates
            // nothing and returns the same instance.
            if (IsValidXmlChar(c))
            {
                cachedStringBuilder?.Append(c);
            }
            else if (cachedStringBuilder is null)
            {
                cachedStringBuilder = new StringBuilder();
                // Copies the valid prefix seen so far; the invalid character itself is skipped.
                cachedStringBuilder.Append(text, 0, i);
            }
        }

        if (cachedStringBuilder is null)
        {
            return text;
        }

        return cachedStringBuilder.ToString();
    }

    private static bool IsValidXmlChar(char c)
    {
        // Ranges allowed by XML 1.0 within one UTF-16 unit; surrogates pass one by one, so an
        // unpaired surrogate is kept.
        return c == '\t' || c == '\n' || c == '\r' ||
               c >= ' ' && c <= '\uDFFF' || c >= '\uE000' && c <= '\uFFFD';
    }

    /// <summary>
    /// Converts a string to an array of its byte values.
    /// </summary>
    public static byte[] ToLatin1Bytes(string text)
    {
        return ToLatin1Bytes(text, 0, text.Length);
    }

    /// <summary>
    /// Converts a string part to an array of its byte values.
    /// </summary>
    public static byte[] ToLatin1Bytes(string text, int start, int count)
    {
        byte[] bytes = new byte[count];
        for (int i = 0; i < count; i++)
        {
            // Keeps only the low eight bits of each character, so characters above U+00FF are
            // truncated, not encoded.
            bytes[i] = (byte)text[start + i];
        }

        return bytes;
    }
}
