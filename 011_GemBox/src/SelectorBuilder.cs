/*
 * Builds a NodeFilter from a pseudo-class name. CreateSelector first dispatches on the name's
 * length and first character to fixed names, whose predicates test an element's own state or its
 * place among its element siblings. Failing that, it checks prefixes whose argument text is cut
 * out and sent to a language comparison, an expression parser or TryParseNth. Nth results pair
 * step and offset with a lambda that computes a 1-based sibling position, and ReverseElements
 * feeds the backward-looking predicates. Names that match nothing become an UnknownSelector.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

static internal class SelectorBuilder
{
	/// <summary>
	/// Lazily yields only the element items of nodes, from last to first, so a caller that returns
	/// on the first item never walks the rest of the list.
	/// </summary>
	static private IEnumerable<ElementNode> ReverseElements(NodeList nodes)
	{
		for (Int32 index = nodes.Count - 1; 0 <= index; index--)
			if (nodes[index].GetNodeKind() == NodeKind.Element)
				yield return (ElementNode) nodes[index];
	}

	static private Boolean TryParseNth(String text, out Int32 step, out Int32 offset)
	{
		// On a regex match, step and offset come from two named groups; otherwise only two fixed
		// keywords are accepted.
		Match match = Regex.Match(text, StringTable.Get(1961397355));
		if (!match.Success)
		{
			// The keywords are compared after lowering, so any letter case matches; the first
			// gives step 2 and offset 1, the second step 2 and offset 0.
			String lowered = text.ToLowerInvariant();
			if (lowered == StringTable.Get(1961848910))
			{
				step = 2;
				offset = 1;
				return true;
			}

			if (lowered == StringTable.Get(1961848916))
			{
				step = 2;
				offset = 0;
				return true;
			}

			step = 0;
			offset = 0;
			return false;
		}

		String stepText = match.Groups[StringTable.Get(1961397283)].Value, offsetText = match.Groups[StringTable.Get(1961397294)].Value;
		// The step group's final character is dropped before parsing, so a captured step of length
		// 3 parses its first two characters; an empty group means step 0.
		step = stepText.Length > 0 ? Int32.Parse(stepText.Substring(0, stepText.Length - 1), CultureInfo.InvariantCulture) : 0;
		// An empty offset group leaves offset 0, so text with only a step still succeeds.
		offset = offsetText.Length > 0 ? Int32.Parse(offsetText, CultureInfo.InvariantCulture) : 0;
		return true;
	}

	static public NodeFilter CreateSelector(String name, NodeFilter filter)
	{
		// A null filter becomes Selector.Any; the first nth branch captures this filter, so every
		// element sibling is counted then.
		if (filter == null)
			filter = Selector.Any;

		if (name != null)
			switch (name.Length)
			{
				case 7:
					switch (name[0])
					{
						case 'c':
							if (name == StringTable.Get(1961849653))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => v.IsChecked());
							break;
						case 'e':
							if (name == StringTable.Get(1961849689))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => !v.IsDisabled());
							break;
					}
					break;
				case 8:
					switch (name[0])
					{
						case 'd':
							if (name == StringTable.Get(1961849570))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => v.IsDisabled());
							break;
						case 'o':
							if (name == StringTable.Get(1961849551))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => !v.IsRequired());
							break;
						case 'r':
							if (name == StringTable.Get(1961849581))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => v.IsRequired());
							break;
					}
					break;
				case 10:
					switch (name[0])
					{
						case 'l':
							if (name == StringTable.Get(1961849771))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
								{
									// The loop returns on the first element yielded from the end,
									// so this is true only when v is its element parent's last
									// element child.
									if (v.GetParent() is ElementNode parent)
										foreach (ElementNode sibling in ReverseElements(parent.GetChildNodes()))
											return ReferenceEquals(sibling, v);

									return false;
								});
							break;
						case 'o':
							if (name == StringTable.Get(1961849818))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
								{
									if (!(v.GetParent() is ElementNode parent))
										return false;

									// Every element child must be v itself, so one other element
									// sibling makes this false.
									foreach (ElementNode sibling in parent.GetChildNodes().Elements())
									{
										if (!ReferenceEquals(sibling, v))
											return false;
									}
									return true;
								});
							break;
						case 'r':
							if (name == StringTable.Get(1961849784))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => !v.IsReadOnly());
							break;
					}
					break;
				case 12:
					switch (name[0])
					{
						case 'l':
							if (name == StringTable.Get(1961848861))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
								{
									// Scanning from the end, the first sibling with v's name
									// decides: true only if it is v.
									if (v.GetParent() is ElementNode parent)
										foreach (ElementNode sibling in ReverseElements(parent.GetChildNodes()))
											if (sibling.GetName() == v.GetName())
												return ReferenceEquals(sibling, v);

									return false;
								});
							break;
						case 'o':
							if (name == StringTable.Get(1961849840))
								return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
								{
									if (!(v.GetParent() is ElementNode parent))
										return false;

									foreach (ElementNode sibling in parent.GetChildNodes().Elements())
									{
										// False as soon as any other element sibling shares v's
										// name.
										if (!ReferenceEquals(sibling, v) && sibling.GetName() == v.GetName())
											return false;
									}
									return true;
								});
							break;
					}
					break;
				case 5:
					if (name == StringTable.Get(1961849759))
						return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
						{
							// Only element, text and CDATA children count as content; a node whose
							// children are all of other kinds still matches.
							foreach (NodeItem child in v.GetChildNodes())
							{
								NodeKind kind = child.GetNodeKind();
								if (kind == NodeKind.Element || kind == NodeKind.Text || kind == NodeKind.CData)
									return false;
							}
							return true;
						});
					break;
				case 11:
					if (name == StringTable.Get(1961849737))
						return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
						{
							if (v.GetParent() is ElementNode parent)
								foreach (ElementNode sibling in parent.GetChildNodes().Elements())
									return ReferenceEquals(sibling, v);

							return false;
						});
					break;
				case 13:
					if (name == StringTable.Get(1961848885))
						return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v =>
						{
							if (v.GetParent() is ElementNode parent)
								foreach (ElementNode sibling in parent.GetChildNodes().Elements())
									if (sibling.GetName() == v.GetName())
										return ReferenceEquals(sibling, v);

							return false;
						});
					break;
				case 9:
					if (name == StringTable.Get(1961631869))
						return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => v.IsReadOnly());
					break;
				case 4:
					if (name == StringTable.Get(1961848867))
						return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => v.GetParent() as ElementNode == null);
					break;
			}

		if (name.StartsWith(StringTable.Get(1961870664), StringComparison.Ordinal))
		{
			Int32 start = 5;
			// The argument is the text between the 5-character prefix and the final character; for
			// a 12-character name that is 6 characters from index 5.
			String language = name.Substring(start, name.Length - start - 1);
			return new Selector(SelectorKind.PseudoClass, StringTable.Get(1961737208) + name, v => String.Equals(v.GetLanguage(), language, StringComparison.OrdinalIgnoreCase));
		}

		if (name.StartsWith(StringTable.Get(1961848934), StringComparison.Ordinal))
		{
			Int32 start = 4;
			// The text between the 4-character prefix and the final character is parsed into an
			// expression tree.
			return new ExpressionSelector(new ExpressionParser(new ExpressionText(name.Substring(start, name.Length - start - 1))).Parse());
		}

		if (name.StartsWith(StringTable.Get(1961823870), StringComparison.Ordinal))
		{
			Int32 start = 10;
			// If the argument does not parse, this branch returns nothing and the name ends as an
			// UnknownSelector.
			if (TryParseNth(name.Substring(start, name.Length - start - 1), out Int32 step, out Int32 offset))
				return new NthSelector(StringTable.Get(1961737208) + name, step, offset, v =>
				{
					if (v.GetParent() is ElementNode parent)
					{
						// Position is 1-based and counts only siblings accepted by filter; with
						// three matching siblings before v, v gets 4.
						Int32 position = 0;
						foreach (ElementNode sibling in parent.GetChildNodes().Elements())
						{
							if (filter.Matches(sibling, out NodeFilter _))
							{
								position++;
								if (ReferenceEquals(sibling, v))
									return position;
							}
						}
					}
					// -1 marks a node with no element parent, or one that the filter itself
					// rejects.
					return -1;
				});
		}
		else if (name.StartsWith(StringTable.Get(1961823802), StringComparison.Ordinal))
		{
			Int32 start = 12;
			if (TryParseNth(name.Substring(start, name.Length - start - 1), out Int32 step, out Int32 offset))
				return new NthSelector(StringTable.Get(1961737208) + name, step, offset, v =>
				{
					if (v.GetParent() is ElementNode parent)
					{
						Int32 position = 0;
						foreach (ElementNode sibling in parent.GetChildNodes().Elements())
						{
							// This variant ignores filter and counts only siblings whose name
							// equals v's.
							if (v.GetName() == sibling.GetName())
							{
								position++;
								if (ReferenceEquals(sibling, v))
									return position;
							}
						}
					}
					return -1;
				});
		}

		// The fallback keeps the display text, so any unrecognised name still yields a filter.
		return new UnknownSelector(StringTable.Get(1961737208) + name);
	}
}
