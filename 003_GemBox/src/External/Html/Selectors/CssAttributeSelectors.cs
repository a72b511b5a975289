/*
 * Builds CSS attribute selectors as CssSimpleSelector predicates with attribute specificity. The
 * two-argument form reads the match operator from the last character of name, so "class~" with "x"
 * tests word containment in the class attribute. Values compare ignoring case, and a missing
 * attribute reads as an empty string.
 */
using External.Html.Internal;
using System;
using External.Html;
namespace External.Html.Selectors
{
	internal static class CssAttributeSelectors
	{
		/// <summary>
		/// Strips the trailing operator character, so "lang|" becomes "lang".
		/// </summary>
		private static string RemoveOperator(string name)
		{
			return name.Substring(0, name.Length - 1);
		}

		public static ICssSelector CreateSelector(string name)
		{
			// Lookup uses the name as given; only the selector text is lowercased.
			return new CssSimpleSelector(CssSpecificity.Attribute, "[" + name.ToLowerInvariant() + "]", (HtmlElement element) => element.HasAttribute(name));
		}

		public static ICssSelector CreateSelector(string name, string value)
		{
			// The operator stays inside the text, so "lang|" and "en" give "[lang|=en]".
			string text = "[" + name.ToLowerInvariant() + "=" + value + "]";
			char op = name[name.Length - 1];
			switch (op)
			{
			case '*':
				return new CssSimpleSelector(CssSpecificity.Attribute, text, (HtmlElement element) => element.GetAttributeOrDefault(CssAttributeSelectors.RemoveOperator(name), string.Empty).IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0);
			case '$':
				return new CssSimpleSelector(CssSpecificity.Attribute, text, (HtmlElement element) => element.GetAttributeOrDefault(CssAttributeSelectors.RemoveOperator(name), string.Empty).EndsWith(value, StringComparison.OrdinalIgnoreCase));
			case '^':
				return new CssSimpleSelector(CssSpecificity.Attribute, text, (HtmlElement element) => element.GetAttributeOrDefault(CssAttributeSelectors.RemoveOperator(name), string.Empty).StartsWith(value, StringComparison.OrdinalIgnoreCase));
			case '~':
				return new CssSimpleSelector(CssSpecificity.Attribute, text, (HtmlElement element) => FormatUtility.ContainsWord(element.GetAttributeOrDefault(CssAttributeSelectors.RemoveOperator(name), string.Empty), value, StringComparison.OrdinalIgnoreCase));
			// Here "|" is matched as case-insensitive equality or a value-plus-hyphen prefix, with the operator removed
			// from the name.
			case '|':
				return new CssSimpleSelector(CssSpecificity.Attribute, text, (HtmlElement element) =>
				{
					string attr = element.GetAttributeOrDefault(CssAttributeSelectors.RemoveOperator(name), string.Empty);
					return string.Equals(attr, value, StringComparison.OrdinalIgnoreCase) || attr.StartsWith(value + "-", StringComparison.OrdinalIgnoreCase);
				});
			}
			// Without a recognized operator the whole name is the attribute, and its value must
			// equal value ignoring case.
			return new CssSimpleSelector(CssSpecificity.Attribute, text, (HtmlElement element) => string.Equals(element.GetAttributeOrDefault(name, string.Empty), value, StringComparison.OrdinalIgnoreCase));
		}
	}
}
