/*
 * Applies header and footer distances read from XML children to a page's margins. The old top or
 * bottom margin becomes the header or footer value, and the read measure is added on top.
 */
using System.Collections.Generic;

internal static class HeaderFooterMargins
{
	/// <summary>
	/// The result stays 0 when the measure attribute is absent; every other attribute name is
	/// passed to DocumentExtensions6.Touch.
	/// </summary>
	private static void ReadMeasure(XmlElementReader a, out double b)
	{
		b = 0d;
		foreach (KeyValuePair<string, string> attribute in a.GetAttributes())
		{
			if (attribute.Key == ResourceStrings.GetString(-1864984848))
				b = DocumentConverters.ParseMeasure(attribute.Value);
			else
				DocumentExtensions6.Touch(attribute.Key);
		}
	}

	/// <summary>
	/// For example, a Top of 72 and a measure of 36 give a Header of 72 and a Top of 108. Each
	/// matching child repeats the step, so two matching children add twice.
	/// </summary>
	public static void ApplyHeaderMargin(XmlElementReader a, StyleResolver2 b, GemBox.Document.PageSetup c)
	{
		GemBox.Document.PageMargins margins = c.PageMargins;
		foreach (string name in a.GetChildContents())
		{
			if (name == ResourceStrings.GetString(-1864984852))
			{
				ReadMeasure(a, out double size);
				margins.Header = margins.Top;
				margins.Top += size;
			}
		}
	}

	/// <summary>
	/// Works like ApplyHeaderMargin, but for Footer and Bottom.
	/// </summary>
	public static void ApplyFooterMargin(XmlElementReader a, StyleResolver2 b, GemBox.Document.PageSetup c)
	{
		GemBox.Document.PageMargins margins = c.PageMargins;
		foreach (string name in a.GetChildContents())
		{
			if (name == ResourceStrings.GetString(-1864984852))
			{
				ReadMeasure(a, out double size);
				margins.Footer = margins.Bottom;
				margins.Bottom += size;
			}
		}
	}
}
