using System;
using System.Collections.Generic;

namespace External.Html
{
	/// <summary>
	/// A type of a HTML element.
	/// </summary>
	internal enum HtmlElementType
	{
		/// <summary>
		/// Any plain text.
		/// </summary>
		Text,

		/// <summary>
		/// The 'span' element.
		/// </summary>
		Inline,

		/// <summary>
		/// The 'p', 'h1', 'h2', 'h3', 'h4', 'h5', 'h6' elements.
		/// </summary>
		Paragraph,

		/// <summary>
		/// The 'img' element.
		/// </summary>
		Picture,

		/// <summary>
		/// The 'table' element.
		/// </summary>
		Table,

		/// <summary>
		/// The 'tr' element.
		/// </summary>
		TableRow,

		/// <summary>
		/// The 'th' element.
		/// </summary>
		TableHeaderCell,

		/// <summary>
		/// The 'col' element.
		/// </summary>
		TableCol,

		/// <summary>
		/// The 'td' element.
		/// </summary>
		TableCell,

		/// <summary>
		/// The 'a' element.
		/// </summary>
		Hyperlink,

		/// <summary>
		/// The 'br' element.
		/// </summary>
		LineBreak,

		/// <summary>
		/// The 'hr' element.
		/// </summary>
		HorizontalRule,

		/// <summary>
		/// The 'li' element.
		/// </summary>
		ListItem,

		/// <summary>
		/// The 'ul' and 'ol' elements.
		/// </summary>
		List,

		/// <summary>
		/// The 'div' element.
		/// </summary>
		Div,

		/// <summary>
		/// The 'body' element.
		/// </summary>
		Body,

		/// <summary>
		/// The 'caption' element.
		/// </summary>
		TableCaption,

		/// <summary>
		/// The 'thead' element.
		/// </summary>
		TableHeader
	}

	/// <summary>
	/// A reader of HTML elements.
	/// </summary>
	internal interface IHtmlReader : IDisposable
	{
		/// <summary>
		/// Gets whether the current node is an end element.
		/// </summary>
		bool IsEndElement { get; }

		/// <summary>
		/// Gets the type of the current node.
		/// </summary>
		HtmlElementType NodeType { get; }

		/// <summary>
		/// Gets the value of the current node.
		/// </summary>
		string Value { get; }

		/// <summary>
		/// Gets the attributes of the current node.
		/// </summary>
		IDictionary<string, string> Attributes { get; }

		/// <summary>
		/// Gets whether the current node is an empty element.
		/// </summary>
		bool IsEmptyElement { get; }

		/// <summary>
		/// Gets the name of the current node.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Reads the next node.
		/// </summary>
		bool Read();
	}
}
