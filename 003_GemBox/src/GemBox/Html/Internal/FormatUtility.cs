/*
 * Helpers for parsing and text output: reading attribute names and values from a CharReader,
 * prefix, suffix and word tests, whitespace skipping and collapsing, and plain-text extraction
 * from a node tree. Most helpers work on a caller's StringBuilder and a CharReader the caller has
 * positioned, and they leave the reader on the character where they stopped.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Html.Style;

namespace GemBox.Html.Internal
{
	internal static class FormatUtility
	{
		public const string CssImportant = "!important";

		/// <summary>
		/// Clears text and skips leading whitespace. It stops at a delimiter or at the first
		/// non-whitespace after whitespace: 'a = b' gives 'a' with the reader on '=', and 'a b'
		/// gives 'a' with the reader on 'b'.
		/// </summary>
		private static void ReadAttributeName(CharReader reader, StringBuilder text)
		{
			bool whitespace = false;

			ResetText(text);

			do
			{
				switch (reader.Current)
				{
					case '\r':
					case '\n':
					case '\t':
					case ' ':
						if (text.Length > 0)
						{
							whitespace = true;
						}

						break;
					case '/':
					case '>':
					case '=':
					case '\'':
					case '"':
					case '<':
					case ']':
					case '{':
						return;
					default:
						if (whitespace)
						{
							return;
						}

						text.Append((char)reader.Current);
						break;
				}
			}
			while (reader.ReadNext());
		}

		/// <summary>
		/// Appends to text without clearing it. At '&gt;' a trailing '/' is removed, so
		/// 'a.png/&gt;' gives 'a.png'.
		/// </summary>
		private static void ReadAttributeValue(CharReader reader, StringBuilder text)
		{
			bool whitespace = false;

			do
			{
				switch (reader.Current)
				{
					case '\r':
					case '\n':
					case '\t':
					case ' ':
						if (text.Length > 0)
						{
							whitespace = true;
						}

						break;
					case '>':
						if (text.Length > 0 && text[text.Length - 1] == '/')
						{
							text.Length--;
						}

						return;
					case '<':
					case ']':
					case '{':
						return;
					default:
						if (whitespace)
						{
							return;
						}

						text.Append((char)reader.Current);
						break;
				}
			}
			while (reader.ReadNext());
		}

		public static bool StartsWith(StringBuilder text, string value, StringComparison comparisonType)
		{
			if (text.Length < value.Length)
			{
				return false;
			}

			return text.ToString(0, value.Length).Equals(value, comparisonType);
		}

		public static bool EndsWith(StringBuilder text, string value, StringComparison comparisonType)
		{
			if (text.Length < value.Length)
			{
				return false;
			}

			return text.ToString(text.Length - value.Length, value.Length).Equals(value, comparisonType);
		}

		/// <summary>
		/// Only the first occurrence is tested, and only for what follows it.
		/// ContainsWord("boldface bold", "bold") is false because 'f' follows the first match.
		/// </summary>
		public static bool ContainsWord(string text, string word, StringComparison comparisonType)
		{
			int start = text.IndexOf(word, comparisonType);
			return start >= 0 && (text.Length == start + word.Length || IsWhitespace(text[start + word.Length]));
		}

		/// <summary>
		/// A '-' also ends the word, so "pre-wrap" starts with the word "pre".
		/// </summary>
		public static bool StartsWithWord(string text, string word, StringComparison comparisonType)
		{
			return text.IndexOf(word, comparisonType) == 0 && (text.Length == word.Length || IsWhitespace(text[word.Length]) || text[word.Length] == '-');
		}

		public static Exception GetFormatException(int position, char expected)
		{
			return new FormatException(string.Format(CultureInfo.InvariantCulture, "Invalid char at position {0}. Expected '{1}'.", position, expected));
		}

		/// <summary>
		/// Only space, tab, LF and CR count; form feed does not.
		/// </summary>
		public static bool IsWhitespace(char value)
		{
			switch (value)
			{
				case ' ':
				case '\t':
				case '\n':
				case '\r':
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// At end of input (char)-1 is not whitespace, so the loop ends, and throwIfEnd then raises
		/// EndOfStreamException.
		/// </summary>
		public static void SkipWhitespace(CharReader reader, bool throwIfEnd)
		{
			while (IsWhitespace((char)reader.Current))
			{
				if (!reader.ReadNext())
				{
					break;
				}
			}

			if (throwIfEnd && reader.Current < 0)
			{
				throw new EndOfStreamException();
			}
		}

		/// <summary>
		/// A null builder is replaced by a new one rather than cleared, and the caller gets it only
		/// through the return value.
		/// </summary>
		public static StringBuilder ResetText(StringBuilder text)
		{
			if (text == null)
			{
				return new StringBuilder();
			}

			text.Length = 0;
			return text;
		}

		public static void AppendBefore(StringBuilder builder, string text)
		{
			string previousText = builder.ToString();

			ResetText(builder);

			builder.Append(text);
			builder.Append(previousText);
		}

		/// <summary>
		/// Expects the reader on the opening quote. Appends the content, without the quotes, up to
		/// the same quote character or end of input. With skipEnd false the reader is left on the
		/// closing quote.
		/// </summary>
		public static void ReadQuoted(CharReader reader, StringBuilder text, bool skipEnd = true)
		{
			char mark = (char)reader.Current;

			while (reader.ReadNext() && reader.Current != mark)
			{
				text.Append((char)reader.Current);
			}

			if (skipEnd)
			{
				reader.ReadNext();
			}
		}

		/// <summary>
		/// Returns false only for an empty name, and without '=' the value stays null. After '=',
		/// whitespace is skipped, and end of input there throws EndOfStreamException.
		/// </summary>
		public static bool ReadAttribute(CharReader reader, StringBuilder text, out string name, out string value)
		{
			ReadAttributeName(reader, text);
			name = text.ToString();

			value = null;

			if (name.Length == 0)
			{
				return false;
			}

			if (reader.Current != '=')
			{
				return true;
			}

			reader.ReadNext();

			SkipWhitespace(reader, true);
			ResetText(text);

			switch (reader.Current)
			{
				case '"':
				case '\'':
					ReadQuoted(reader, text);
					break;
				default:
					ReadAttributeValue(reader, text);
					break;
			}

			// The value is HTML-decoded, so "&amp;" becomes "&".
			value = HtmlUtility.HtmlDecode(text.ToString());

			return true;
		}

		/// <summary>
		/// Collapses each run of whitespace, as the predicate defines it, into one space, and drops
		/// that space while output is empty. With the default predicate, "  a \n b" gives "a b".
		/// </summary>
		private static void WriteText(string value, StringBuilder output, Predicate<char> isWhitespace)
		{
			foreach (var c in value)
			{
				if (isWhitespace(c))
				{
					if (output.Length > 0 && !isWhitespace(output[output.Length - 1]))
					{
						output.Append(' ');
					}
				}
				else
				{
					output.Append(c);
				}
			}
		}

		public static void FormatWhitespace(string text, StringBuilder output, HtmlElementStyle style)
		{
			FormatWhitespace(text, output, style?["white-space"]);
		}

		/// <summary>
		/// "pre" and "pre-wrap" copy the text as is. "pre-line" collapses tabs, form feeds and
		/// spaces but keeps line breaks. Any other value, null included, collapses all whitespace.
		/// </summary>
		public static void FormatWhitespace(string text, StringBuilder output, string whitespace)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}

			switch (whitespace)
			{
				case "pre":
				case "pre-wrap":
					output.Append(text);
					break;
				case "pre-line":
					WriteText(text, output, c => c == '\t' || (c == '\f' || c == ' '));
					break;
				default:
					WriteText(text, output, c => c == '\t' || (c == '\n' || c == '\f' || (c == '\r' || c == ' ')));
					break;
			}
		}

		/// <summary>
		/// Text nodes use the parent element's white-space style only when resolveStyle is set. Of
		/// void elements only "br" adds a line break. Node types other than text, element and
		/// document add nothing.
		/// </summary>
		public static void GetNodeText(HtmlNode node, StringBuilder output, bool resolveStyle)
		{
			switch (node.NodeType)
			{
				case HtmlNodeType.Text:
					FormatWhitespace(((HtmlText)node).Text, output, resolveStyle ? (node.Parent as HtmlElement)?.GetStyle() : null);
					break;
				case HtmlNodeType.Element:
					{
						var element = (HtmlElement)node;

						if (element.IsVoid)
						{
							if (element.TagName == "br")
							{
								output.AppendLine();
							}
						}
						else
						{
							foreach (var childNode in element.Nodes)
							{
								GetNodeText(childNode, output, resolveStyle);
							}
						}

						break;
					}
				case HtmlNodeType.Document:
					{
						GetNodeText(((HtmlDocument)node).Html, output, resolveStyle);
						break;
					}
			}
		}
	}
}
