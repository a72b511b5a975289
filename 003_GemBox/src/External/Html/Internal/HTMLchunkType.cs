namespace External.Html.Internal
{
	/// <summary>
	/// A type of an <c>HTML</c> chunk.
	/// </summary>
	internal enum HTMLchunkType
	{
		/// <summary>
		/// Any text except inside <c>script</c> element.
		/// </summary>
		Text,

		/// <summary>
		/// An open node <c>TAG</c> e.g. <c>&lt;TAG&gt;</c>.
		/// </summary>
		OpenTag,

		/// <summary>
		/// A close node <c>TAG</c> e.g. <c>&lt;/TAG&gt;</c>.
		/// </summary>
		CloseTag,

		/// <summary>
		/// A comment.
		/// </summary>
		Comment,

		/// <summary>
		/// A script that follows in next characters until next <c>&lt;/script&gt;</c>.
		/// </summary>
		Script
	}
}
