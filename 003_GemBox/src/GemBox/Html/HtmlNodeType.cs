namespace GemBox.Html
{
	/// <summary>
	/// Specifies HTML node type.
	/// </summary>
	internal enum HtmlNodeType
	{
		/// <summary>
		/// A document node, which represents entire HTML document.
		/// </summary>
		Document,

		/// <summary>
		/// An element node, which represents HTML element.
		/// </summary>
		Element,

		/// <summary>
		/// A text node, which represents character data.
		/// </summary>
		Text,

		/// <summary>
		/// A comment node, which represents HTML comment.
		/// </summary>
		Comment,

		/// <summary>
		/// A document type node, which represents HTML document type declaration.
		/// </summary>
		DocumentType,

		/// <summary>
		/// A character data node.
		/// </summary>
		CData,

		/// <summary>
		/// A processing instruction node.
		/// </summary>
		ProcessingInstruction
	}
}
