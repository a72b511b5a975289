/*
 * Parses CSS text from a CharReader into rules, selectors and declarations. ReadRules calls
 * ReadRulesInternal repeatedly, and each call gathers characters until '{' or ';'. It then
 * re-reads that text through a StringCharReader as a selector, reads the block body, and parses
 * the body again as declarations. ReadSelector and ReadPropertiesInternal point the reader field
 * at such a sub-reader and restore it afterwards. The one StringBuilder, text, is a scratch buffer
 * shared by all read methods, so each one resets or consumes it before the next appends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GemBox.Html.Selectors;
using GemBox.Html.Style;

namespace GemBox.Html.Internal
{
	internal sealed class CssFormatReader
	{
		private readonly StringBuilder text;
		/// <summary>
		/// Sentinel for an empty declaration such as 'color;' or ';;'; ReadPropertiesInternal drops
		/// it by reference comparison.
		/// </summary>
		private static readonly CssProperty invalidProperty = new CssProperty(string.Empty, string.Empty);
		private CharReader reader;

		public CssFormatReader(CharReader reader)
		{
			this.reader = reader;
			this.text = new StringBuilder();
		}

		private bool IsSeparator()
		{
			switch (reader.Current)
			{
				case '\r':
				case '\n':
				case '\t':
				case ' ':
				case '>':
				case '+':
				case '~':
				case '*':
				case '{':
				case '.':
				case ',':
				case '[':
				case ':':
				case '#':
					return true;
				default:
					return false;
			}
		}

		private void SkipComment()
		{
			text.Length--;
			int prev = reader.Current;
			while (reader.ReadNext())
			{
				if (reader.Current == '/' && prev == '*')
				{
					break;
				}
				prev = reader.Current;
			}
		}

		private bool IsCommentStart()
		{
			return text.Length > 0 && text[text.Length - 1] == '/';
		}

		/// <summary>
		/// Whitespace is dropped anywhere in the name. Returns null at end of input or at a
		/// consumed '}', which ends the declaration list. Returns an empty string when ';' comes
		/// before ':', and any buffered text is discarded.
		/// </summary>
		private string ReadPropertyName()
		{
			FormatUtility.ResetText(text);

			do
			{
				switch (reader.Current)
				{
					case -1:
						return null;
					case '*':
						if (IsCommentStart())
						{
							SkipComment();
						}
						break;
					case '}':
						reader.ReadNext();
						return null;
					case ';':
						reader.ReadNext();
						return string.Empty;
					case ':':
						reader.ReadNext();
						return text.ToString();
					case ' ':
					case '\t':
					case '\r':
					case '\n':
						break;
					default:
						text.Append((char)reader.Current);
						break;
				}
			}
			while (reader.ReadNext());

			return null;
		}

		/// <summary>
		/// Entered on the '(' after 'url' and copies through ')', so for url(a;b) the ';' does not
		/// end the value. The reader stays on ')' for the caller to advance.
		/// </summary>
		private void ReadPropertyBracketValue()
		{
			text.Append((char)reader.Current);

			while (reader.ReadNext())
			{
				text.Append((char)reader.Current);

				switch (reader.Current)
				{
					case '(':
						ReadPropertyBracketValue();
						break;
					case ')':
						return;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// A ';' ends the value and is consumed. A '}' is left unread, so the next ReadPropertyName
		/// returns null and ends the list. A leading single-quoted part is copied without its
		/// quotes.
		/// </summary>
		private string ReadPropertyValue()
		{
			FormatUtility.ResetText(text);

			if (reader.Current == '\'')
			{
				while (reader.ReadNext())
				{
					if (reader.Current == '\'')
					{
						reader.ReadNext();
						break;
					}

					text.Append((char)reader.Current);
				}
			}

			do
			{
				switch (reader.Current)
				{
					case -1:
						continue;
					case ';':
						reader.ReadNext();
						return text.ToString();
					case '}':
						return text.ToString();
					case '(':
						{
							if (FormatUtility.EndsWith(text, "url", StringComparison.OrdinalIgnoreCase))
							{
								ReadPropertyBracketValue();
							}
							else
							{
								text.Append((char)reader.Current);
							}

							break;
						}
					default:
						text.Append((char)reader.Current);
						break;
				}
			}
			while (reader.ReadNext());

			return text.ToString();
		}

		/// <summary>
		/// A trailing '!important' is stripped case-insensitively together with its surrounding
		/// whitespace, so 'red !IMPORTANT' gives value 'red' with Important set.
		/// </summary>
		private CssProperty ReadPropety()
		{
			string name = ReadPropertyName();

			if (name == null)
			{
				return null;
			}

			if (name.Length == 0)
			{
				return invalidProperty;
			}

			FormatUtility.SkipWhitespace(reader, false);

			string value = ReadPropertyValue().TrimEnd(HtmlUtility.WhitespaceChars);
			bool important = false;

			if (value.EndsWith(FormatUtility.CssImportant, StringComparison.OrdinalIgnoreCase))
			{
				value = value
					.Substring(0, value.Length - FormatUtility.CssImportant.Length)
					.TrimEnd(HtmlUtility.WhitespaceChars);

				important = true;
			}

			return new CssProperty(name, value, important);
		}

		/// <summary>
		/// Returns null when nothing is buffered, so '.a' or '#b' need no type selector in front.
		/// </summary>
		private ICssSelector ReadTagSelector()
		{
			if (text.Length == 0)
			{
				return null;
			}

			string value = text.ToString();
			FormatUtility.ResetText(text);

			return CssSimpleSelector.CreateTagSelector(value);
		}

		/// <summary>
		/// Reads from the character after '.' to the next separator and leaves the reader there.
		/// With a preceding selector, as in 'p.note', both are joined in a CssComplexSelector.
		/// ReadIdSelector does the same for '#'.
		/// </summary>
		private ICssSelector ReadClassSelector(ICssSelector current)
		{
			while (reader.ReadNext() && !IsSeparator())
			{
				text.Append((char)reader.Current);
			}

			var classSelector = CssSimpleSelector.CreateClassSelector(text.ToString());
			FormatUtility.ResetText(text);

			if (current != null)
			{
				return new CssComplexSelector(current, classSelector);
			}

			return classSelector;
		}

		private ICssSelector ReadIdSelector(ICssSelector current)
		{
			while (reader.ReadNext() && !IsSeparator())
			{
				text.Append((char)reader.Current);
			}

			var idSelector = CssSimpleSelector.CreateIdSelector(text.ToString());
			FormatUtility.ResetText(text);

			if (current != null)
			{
				return new CssComplexSelector(current, idSelector);
			}

			return idSelector;
		}

		/// <summary>
		/// An empty attribute name throws FormatException, which only ReadRules catches, and the
		/// parse then stops. A null value gives a bare '[name]' selector.
		/// </summary>
		private ICssSelector ReadAttributeSelector(ICssSelector current)
		{
			reader.ReadNext();

			string name;
			string value;

			if (!FormatUtility.ReadAttribute(reader, text, out name, out value))
			{
				throw new FormatException();
			}

			if (reader.Current == ']')
			{
				reader.ReadNext();
			}

			var attrSelector = value != null
				? CssAttributeSelectors.CreateSelector(name, value)
				: CssAttributeSelectors.CreateSelector(name);

			FormatUtility.ResetText(text);

			if (current != null)
			{
				return new CssComplexSelector(current, attrSelector);
			}

			return attrSelector;
		}

		/// <summary>
		/// Separators are not checked inside the parentheses, so 'nth-child(2n+1)' keeps its '+'.
		/// Nested parentheses recurse, and the reader stays on the closing ')'.
		/// </summary>
		private void ReadPseudoSelectorInternalValue()
		{
			text.Append('(');

			while (reader.ReadNext())
			{
				switch (reader.Current)
				{
					case '(':
						ReadPseudoSelectorInternalValue();
						break;
					case ')':
						text.Append(')');
						return;
					default:
						text.Append((char)reader.Current);
						break;
				}
			}
		}

		/// <summary>
		/// Any number of leading colons is skipped, so '::before' and ':before' give the same name.
		/// </summary>
		private string ReadPseudoSelectorValue()
		{
			while (reader.Current == ':')
			{
				reader.ReadNext();
			}

			FormatUtility.ResetText(text);

			do
			{
				if (IsSeparator())
				{
					break;
				}

				switch (reader.Current)
				{
					case '(':
						ReadPseudoSelectorInternalValue();
						reader.ReadNext();
						return text.ToString();
					default:
						text.Append((char)reader.Current);
						break;
				}
			}
			while (reader.ReadNext());

			return text.ToString();
		}

		private ICssSelector ReadPseudoSelector(ICssSelector current)
		{
			var pseudoSelector = CssPseudoSelectors.CreateSelector(ReadPseudoSelectorValue(), current);
			FormatUtility.ResetText(text);

			if (current != null)
			{
				return new CssComplexSelector(current, pseudoSelector);
			}

			return pseudoSelector;
		}

		/// <summary>
		/// The right side is read by ReadSelectorPart, which may recurse back here, so 'a b c'
		/// nests to the right as Descendant(a, Descendant(b, c)). A comma is consumed and ends the
		/// part.
		/// </summary>
		private ICssSelector ReadCascadeSelector(ICssSelector current)
		{
			FormatUtility.SkipWhitespace(reader, false);

			switch (reader.Current)
			{
				case -1:
					return current;
				case '+':
					reader.ReadNext();
					return CssCombinedSelector.CreateAdjacentSiblingSelector(current, ReadSelectorPart());
				case '~':
					reader.ReadNext();
					return CssCombinedSelector.CreateGeneralSiblingSelector(current, ReadSelectorPart());
				case '>':
					reader.ReadNext();
					return CssCombinedSelector.CreateChildSelector(current, ReadSelectorPart());
				case ',':
					reader.ReadNext();
					return current;
				case '{':
					return current;
				default:
					return CssCombinedSelector.CreateDescendantSelector(current, ReadSelectorPart());
			}
		}

		private static bool IsInstructionSelector(ICssSelector selector)
		{
			var simpleSelector = selector as CssSimpleSelector;

			if (simpleSelector != null)
			{
				string value = selector.ToString();

				if (value == "@import" || value == "@charset")
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads one comma-separated selector. Name characters build up in text until '#', '.', '['
		/// or ':' turns them into a type selector, and the next simple selector is chained to it.
		/// Whitespace or a combinator hands over to ReadCascadeSelector. Returns null at end of
		/// input, ',' or '{' when nothing was read.
		/// </summary>
		internal ICssSelector ReadSelectorPart()
		{
			FormatUtility.SkipWhitespace(reader, false);
			FormatUtility.ResetText(text);

			ICssSelector selector = null;

			while (true)
			{
				switch (reader.Current)
				{
					case -1:
						{
							return selector ?? ReadTagSelector();
						}
					case '*':
						{
							if (IsCommentStart())
							{
								SkipComment();
								reader.ReadNext();
								FormatUtility.SkipWhitespace(reader, false);
							}
							else
							{
								selector = CssSimpleSelector.AnySelector;
								reader.ReadNext();
							}

							continue;
						}
					case '#':
						{
							// ReadTagSelector runs before the call and empties the shared buffer,
							// so the tag name does not mix into the id or class name read into the
							// same buffer.
							selector = ReadIdSelector(selector ?? ReadTagSelector());
							continue;
						}
					case '.':
						{
							selector = ReadClassSelector(selector ?? ReadTagSelector());
							continue;
						}
					case '[':
						{
							selector = ReadAttributeSelector(selector ?? ReadTagSelector());
							continue;
						}
					case ':':
						{
							selector = ReadPseudoSelector(selector ?? ReadTagSelector());
							continue;
						}
					case ' ':
					case '\t':
					case '\r':
					case '\n':
						{
							if (selector == null)
							{
								selector = ReadTagSelector();
							}

							// An instruction keyword returns at once, leaving e.g. 'url(a.css)' in
							// '@import url(a.css)' unread for ReadInstructionRule.
							return IsInstructionSelector(selector) ? selector : ReadCascadeSelector(selector);
						}
					case '+':
					case '~':
					case '>':
						{
							return ReadCascadeSelector(selector ?? ReadTagSelector());
						}
					case ',':
						{
							reader.ReadNext();
							return selector ?? ReadTagSelector();
						}
					case '{':
						{
							return selector ?? ReadTagSelector();
						}
					default:
						{
							text.Append((char)reader.Current);
							reader.ReadNext();
							break;
						}
				}
			}
		}

		/// <summary>
		/// No part gives the universal selector and one part is returned as is. Several parts, as
		/// in 'h1, h2', form a CssListSelector.
		/// </summary>
		private ICssSelector ReadSelector(CharReader reader)
		{
			ICssSelector selector = null;
			List<ICssSelector> selectors = new List<ICssSelector>();

			var formatReader = this.reader;
			this.reader = reader;

			while ((selector = ReadSelectorPart()) != null)
			{
				selectors.Add(selector);

				if (IsInstructionSelector(selector))
				{
					break;
				}
			}

			this.reader = formatReader;

			switch (selectors.Count)
			{
				case 0:
					return CssSimpleSelector.AnySelector;
				case 1:
					return selectors[0];
				default:
					return new CssListSelector(selectors);
			}
		}

		private IList<CssProperty> ReadPropertiesInternal(CharReader reader)
		{
			CssProperty property;
			var properties = new List<CssProperty>();

			var formatReader = this.reader;
			this.reader = reader;

			while ((property = ReadPropety()) != null)
			{
				if (property != invalidProperty)
				{
					properties.Add(property);
				}
			}

			this.reader = formatReader;

			return properties;
		}

		/// <summary>
		/// The rest of the statement, taken from the sub-reader's Index after the selector and
		/// whitespace, becomes the instruction. If the selector used up the whole text,
		/// SkipWhitespace throws EndOfStreamException, which ends ReadRules.
		/// </summary>
		private CssRuleInstruction ReadInstructionRule()
		{
			string selectorString = text.ToString();
			StringCharReader selectorReader = new StringCharReader(text.ToString());

			ICssSelector selector = ReadSelector(selectorReader);
			FormatUtility.SkipWhitespace(selectorReader, true);

			return new CssRuleInstruction(selector, selectorString.Substring(selectorReader.Index));
		}

		/// <summary>
		/// With reset false, the caller's buffered text becomes the start of the nested rule's
		/// selector. Returns null when input ends before '{' or ';', or when nothing was read at
		/// end of input. ReadRules stops on null but continues on an empty list.
		/// </summary>
		private IList<CssRuleBase> ReadRulesInternal(bool reset)
		{
			if (reset)
			{
				FormatUtility.SkipWhitespace(reader, false);
				FormatUtility.ResetText(text);
			}

			ICssSelector selector = null;
			bool added = false;

			do
			{
				if (added)
				{
					FormatUtility.SkipWhitespace(reader, false);
					added = false;
				}

				switch (reader.Current)
				{
					case '*':
						{
							if (IsCommentStart())
							{
								SkipComment();
								added = true;
							}
							else
							{
								text.Append((char)reader.Current);
							}

							break;
						}
					case '{':
						{
							selector = ReadSelector(new StringCharReader(text.ToString()));
							break;
						}
					case '"':
						{
							// Double-quoted text keeps its quotes. ReadQuoted leaves the reader on
							// the closing quote, which the loop condition then passes.
							text.Append('"');
							FormatUtility.ReadQuoted(reader, text, false);
							text.Append('"');
							break;
						}
					case ';':
						{
							reader.ReadNext();
							return new List<CssRuleBase> { ReadInstructionRule() };
						}
					default:
						{
							text.Append((char)reader.Current);
							break;
						}
				}
			}
			while (reader.ReadNext() && selector == null);

			if (selector == null)
			{
				return null;
			}

			FormatUtility.SkipWhitespace(reader, false);
			FormatUtility.ResetText(text);

			bool ready = false;
			// Text buffered before an '@' in the block is moved to blockBuilder, so the nested
			// at-rule's selector starts at '@'. It is put back in front of the buffer after that
			// nested block or at the closing '}'.
			bool blockRuleDefinition = false;
			var innerRules = new List<CssRuleBase>();
			var blockBuilder = new StringBuilder();

			while (!ready)
			{
				switch (reader.Current)
				{
					case '{':
						{
							var rules = ReadRulesInternal(false);

							if (rules != null)
							{
								innerRules.AddRange(rules);
							}

							if (blockRuleDefinition)
							{
								FormatUtility.AppendBefore(text, blockBuilder.ToString());
								FormatUtility.ResetText(blockBuilder);
								blockRuleDefinition = false;
							}

							break;
						}
					case '@':
						{
							// Advances past '@' before appending it, so the next iteration sees
							// the following character; at end of input the block is done.
							ready = !reader.ReadNext();

							if (!ready)
							{
								blockBuilder.Append(text);
								FormatUtility.ResetText(text);
								blockRuleDefinition = true;
							}

							text.Append('@');
							break;
						}
					case '}':
						{
							if (blockRuleDefinition)
							{
								FormatUtility.AppendBefore(text, blockBuilder.ToString());
							}

							reader.ReadNext();
							ready = true;
							break;
						}
					default:
						{
							text.Append((char)reader.Current);
							ready = !reader.ReadNext();
							break;
						}
				}
			}

			List<CssRuleBase> rules1 = new List<CssRuleBase>();

			// Own declarations become a CssRule and nested rules a CssRuleGroup. Both share the
			// selector, and both may be returned.
			if (text.ToString().Trim().Length > 0)
			{
				rules1.Add(new CssRule(selector, text.Length > 0 ? ReadPropertiesInternal(new StringCharReader(text.ToString())) : null));
			}

			if (innerRules.Count > 0)
			{
				rules1.Add(new CssRuleGroup(selector, innerRules));
			}

			if (rules1.Count == 0 && reader.Current == -1)
			{
				return null;
			}

			return rules1;
		}

		public IList<CssProperty> ReadProperties()
		{
			return ReadPropertiesInternal(this.reader);
		}

		/// <summary>
		/// Any exception is swallowed, so malformed input yields the rules read before the failure.
		/// </summary>
		public IList<CssRuleBase> ReadRules()
		{
			var rules = new List<CssRuleBase>();

			try
			{
				IEnumerable<CssRuleBase> innerRules;

				while ((innerRules = ReadRulesInternal(true)) != null)
				{
					rules.AddRange(innerRules);
				}
			}
			catch (Exception)
			{
			}

			return rules;
		}
	}
}
