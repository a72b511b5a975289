/*
 * Turns a hyperlink into a hyperlink field whose instruction text holds the address, an optional
 * screen tip and an optional target frame, each argument quoted when needed. The field's result
 * elements are Clone(true) copies of the display inlines. The class also hex-encodes a whole
 * stream and compares doubles within 0.1.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;

internal static class DoubleComparer
{
	public static Field CreateHyperlinkField(Hyperlink hyperlink)
	{
		Field field = new Field(hyperlink.Document, FieldType.Hyperlink, GetInstructionText(hyperlink), Array.Empty<Element>());
		foreach (Inline inline in hyperlink.DisplayInlines)
			field.ResultElements.Add(inline.Clone(true));
		return field;
	}

	static string GetInstructionText(Hyperlink hyperlink)
	{
		StringBuilder builder = new StringBuilder();
		if (hyperlink.IsBookmarkLink)
			builder.Append(ResourceStrings.GetString(-1864910729));

		builder.Append(QuoteArgument(hyperlink.Address));

		if (!string.IsNullOrEmpty(hyperlink.ScreenTip))
			builder.Append(ResourceStrings.GetString(-1865022871) + QuoteArgument(hyperlink.ScreenTip));

		if (!string.IsNullOrEmpty(hyperlink.TargetFrame))
			builder.Append(ResourceStrings.GetString(-1865022882) + QuoteArgument(hyperlink.TargetFrame));

		return builder.ToString();
	}

	static string QuoteArgument(string text)
	{
		bool quoted = false;
		StringBuilder builder = new StringBuilder();
		// Every quote and backslash gets a backslash in front. At the first whitespace a quote is
		// prepended, and a closing quote is appended at the end, so a b becomes "a b" while ab
		// stays ab.
		foreach (char ch in text)
		{
			if (char.IsWhiteSpace(ch) && !quoted)
			{
				quoted = true;
				builder.Insert(0, '"');
			}

			if (ch == '"' || ch == '\\')
				builder.Append('\\');

			builder.Append(ch);
		}

		if (quoted)
			builder.Append('"');

		return builder.ToString();
	}

	public static string ToHexString(Stream stream)
	{
		int length = (int)stream.Length;
		// Reads from the start of the stream regardless of its current position.
		stream.Seek(0L, SeekOrigin.Begin);
		StringBuilder builder = new StringBuilder(length * 2);
		for (int i = 0; i < length; i++)
			builder.Append(stream.ReadByte().ToString(ResourceStrings.GetString(-1865294714), CultureInfo.InvariantCulture));
		return builder.ToString();
	}

	/// <summary>
	/// The difference must be strictly below 0.1, so 1.0 and 1.05 match but 1.0 and 1.1 do not.
	/// </summary>
	public static bool AreApproximatelyEqual(double first, double second) => Math.Abs(first - second) < 0.1;
}
