#pragma warning disable
using System;
using System.Linq;
using System.Text;
using GemBox.Spreadsheet.Xls;
using GemBox.IO;

namespace GemBox.Spreadsheet
{
	internal static class TextUtility
	{
		public static Encoding GetEncoding(int codePage)
		{
			return Encoding.GetEncoding(codePage);
		}

		/// <summary>
		/// Names starting with the fixed prefix are read as a code page number taken from the text
		/// after the first two characters. Any other name goes to Encoding.GetEncoding.
		/// </summary>
		public static Encoding GetEncoding(string encodingName)
		{
			try
			{
				int result;

				if (!string.IsNullOrEmpty(encodingName) && encodingName.StartsWith(Class15.smethod_0(-1943242803), StringComparison.OrdinalIgnoreCase)
					&& int.TryParse(encodingName.Substring(2), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
				{
					return GetEncoding(result);
				}

				return Encoding.GetEncoding(encodingName);
			}
			catch
			{
				// Any failure falls back to ASCII instead of throwing. This covers a null, empty
				// or unknown name and an unsupported code page.
				return Encoding.ASCII;
			}
		}
	}
}
