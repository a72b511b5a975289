/*
 * Resolves an Encoding by name. If the lookup throws ArgumentException and retry is set, it
 * rewrites the name once and tries again; otherwise the error becomes a FormatException.
 */
using System;
using System.Globalization;
using System.Text;

internal static class EncodingResolver
{
	public static Encoding GetEncodingByName(string name, bool retry)
	{
		try
		{
			return Encoding.GetEncoding(name);
		}
		catch (ArgumentException exception)
		{
			if (!retry)
				throw new FormatException(exception.Message);

			// Try again after modifying value.
			name = name.Replace(StringTable.GetLabel(-535622646), string.Empty);

			// The name from its third character on must parse as an invariant integer to be taken
			// as a code page.
			if (name.StartsWith(StringTable.GetLabel(-535807151), StringComparison.OrdinalIgnoreCase)
				&& int.TryParse(name.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out int codePage))
			{
				// Math.Abs turns a parsed negative number into a positive code page; lookups made
				// here are inside the catch, so their exceptions propagate unconverted.
				return Encoding.GetEncoding(Math.Abs(codePage));
			}

			if (name.StartsWith(StringTable.GetLabel(-535376703), StringComparison.OrdinalIgnoreCase))
			{
				// If the fourth character is '-', the whole name is lowercased; otherwise a
				// string-table prefix replaces the first three characters.
				return Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : StringTable.GetLabel(-535376645) + name.Substring(3));
			}
			if (name.StartsWith(StringTable.GetLabel(-535376650), StringComparison.OrdinalIgnoreCase))
			{
				return Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : StringTable.GetLabel(-535376672) + name.Substring(3));
			}

			// Try again but without trying to replace value again.
			return GetEncodingByName(name, false);
		}
	}
}
