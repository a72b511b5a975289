/*
 * Resolves an Encoding by name. In strict mode an unknown name raises FormatException. In lenient
 * mode a substring is first removed from the name. A recognised prefix followed by a number then
 * selects a code page, and two other prefixes are rewritten into a normalised form. Any other name
 * is retried strictly.
 */
using System;
using System.Globalization;
using System.Text;

namespace GemBox.Presentation
{
	internal static class EncodingResolver
	{
		#region Methods

		public static Encoding GetEncoding(string name, bool isLenient)
		{
			try
			{
				return Encoding.GetEncoding(name);
			}
			catch (ArgumentException ex)
			{
				if (!isLenient)
					throw new FormatException(ex.Message);

				name = name.Replace(StringTable.GetString(-1060707010), string.Empty);

				int value;
				// Math.Abs drops the sign that int.TryParse keeps, so a hyphen before the number
				// still yields a positive code page.
				if (name.StartsWith(StringTable.GetString(-1060681505), StringComparison.OrdinalIgnoreCase) &&
					int.TryParse(name.Substring(2), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
					return Encoding.GetEncoding(Math.Abs(value));

				if (name.StartsWith(StringTable.GetString(-1060905326), StringComparison.OrdinalIgnoreCase))
					return Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : StringTable.GetString(-1060905244) + name.Substring(3));

				if (name.StartsWith(StringTable.GetString(-1060905217), StringComparison.OrdinalIgnoreCase))
					return Encoding.GetEncoding(name[3] == '-' ? name.ToLowerInvariant() : StringTable.GetString(-1060905231) + name.Substring(3));

				// The strict retry means a name that still fails surfaces as FormatException, with
				// no further recursion.
				return GetEncoding(name, false);
			}
		}

		#endregion
	}
}
