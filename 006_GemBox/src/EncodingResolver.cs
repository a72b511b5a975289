/*
 * Resolves a .NET Encoding by name. If the lookup throws ArgumentException, the code either
 * rethrows it as FormatException or, when fallback is allowed, rewrites the name once and retries.
 * The final retry passes allowFallback false, so recursion stops after one rewrite.
 */
using System;
using System.Text;

internal static class EncodingResolver
{
	public static Encoding GetEncodingOrFallback(string name, bool allowFallback)
	{
		try
		{
			return Encoding.GetEncoding(name);
		}
		catch (ArgumentException ex)
		{
			if (!allowFallback)
			{
				throw new FormatException(ex.Message);
			}
			name = name.Replace(ResourceStrings.GetString(-1865220374), string.Empty);
			// A prefix followed by digits is treated as a numeric code page. Math.Abs turns a
			// parsed negative value into a positive page number.
			if (name.StartsWith(ResourceStrings.GetString(-1865215576), StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(2), global::System.Globalization.NumberStyles.Integer, global::System.Globalization.CultureInfo.InvariantCulture, out var codePage))
			{
				return Encoding.GetEncoding(Math.Abs(codePage));
			}
			if (name.StartsWith(ResourceStrings.GetString(-1865039202), StringComparison.OrdinalIgnoreCase))
			{
				// If the fourth character is a hyphen, the name is only lowercased. Otherwise a
				// fixed prefix replaces the first three characters.
				return Encoding.GetEncoding((name[3] == '-') ? name.ToLowerInvariant() : (ResourceStrings.GetString(-1865039228) + name.Substring(3)));
			}
			if (name.StartsWith(ResourceStrings.GetString(-1865039223), StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.GetEncoding((name[3] == '-') ? name.ToLowerInvariant() : (ResourceStrings.GetString(-1865039105) + name.Substring(3)));
			}
			return GetEncodingOrFallback(name, allowFallback: false);
		}
	}
}
