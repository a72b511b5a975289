/*
 * Small string helpers around System.Uri: parsing, escaping and unescaping, ordinal prefix checks
 * for schemes, and plain slicing for file names, extensions and query pairs.
 */
using System;
using System.Collections.Generic;

internal static class UriHelper2
{
	public static Uri ToUri(string uriStr)
	{
		// One specific input string is swapped for another before parsing; new Uri throws on a
		// string it cannot parse.
		if (uriStr == StringResources.GetString(1104285408))
		{
			uriStr = StringResources.GetString(1104279668);
		}
		return new Uri(uriStr);
	}

	public static string EscapeUri(string source)
	{
		return Uri.EscapeUriString(source);
	}

	public static string UnescapeData(string source)
	{
		return Uri.UnescapeDataString(source);
	}

	public static string GetLocalPathWithFragment(string uriStr)
	{
		if (!Uri.TryCreate(uriStr, UriKind.Absolute, out var result))
		{
			return null;
		}
		// Unescapes the local path together with the fragment, and returns null when the input is
		// not an absolute URI.
		return UriHelper2.UnescapeData(result.LocalPath + result.Fragment);
	}

	public static string NormalizeUri(string uriStr)
	{
		if (!Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out var result))
		{
			return null;
		}
		return UriHelper2.EscapeUri(result.ToString());
	}

	public static bool IsFileUri(string uriStr)
	{
		return uriStr.StartsWith(StringResources.GetString(1104279668), StringComparison.Ordinal);
	}

	public static bool IsHttpUri(string uriStr)
	{
		if (!uriStr.StartsWith(StringResources.GetString(1104239794), StringComparison.Ordinal))
		{
			return uriStr.StartsWith(StringResources.GetString(1104239776), StringComparison.Ordinal);
		}
		return true;
	}

	public static bool HasFileExtension(string uriStr)
	{
		// Only the last five characters are checked, so "a.b/c" gives true while "x.longer" gives
		// false.
		string text = uriStr.Substring(Math.Max(0, uriStr.Length - 5));
		return text.Contains('.');
	}

	private static readonly char[] PathSeparators = new char[2] { '/', '\\' };

	public static string GetFileName(string uriStr)
	{
		int num = uriStr.LastIndexOfAny(PathSeparators);
		// Returns null when there is no slash or backslash or the string ends in one: "dir/" gives
		// null and "a\b.txt" gives "b.txt".
		if (num < 0 || num >= uriStr.Length - 1)
		{
			return null;
		}
		return uriStr.Substring(num + 1);
	}

	private static readonly char[] QuerySeparators = new char[1] { '&' };

	public static string GetQueryString(string uriStr)
	{
		int num = uriStr.IndexOf('?');
		// The result is everything after the first '?', fragment included.
		if (num < 0 || num == uriStr.Length - 1)
		{
			return null;
		}
		return uriStr.Substring(num + 1);
	}

	/// <summary>
	/// Evaluated lazily. Empty pieces between '&amp;' are dropped and each piece splits at its
	/// first '='. Pieces with no '=' or ending in '=' are skipped, so "?a=1&amp;b&amp;c=&amp;=x"
	/// yields ("a","1") and ("","x").
	/// </summary>
	public static IEnumerable<KeyValuePair<string, string>> ParseQuery(string uriStr)
	{
		string[] array = UriHelper2.GetQueryString(uriStr)?.Split(QuerySeparators, StringSplitOptions.RemoveEmptyEntries);
		if (array == null)
		{
			yield break;
		}
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			int num2 = text.IndexOf('=');
			if (num2 >= 0 && num2 != text.Length - 1)
			{
				yield return new KeyValuePair<string, string>(text.Substring(0, num2), text.Substring(num2 + 1));
			}
		}
	}
}
