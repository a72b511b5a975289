namespace GemBox.Html
{
	/// <summary>
	/// Provides constants for specified HTML attributes.
	/// </summary>
	internal static class HtmlAttributes
	{
		/// <summary>
		/// Represents name for the <c>align</c> HTML attribute ().
		/// </summary>
		/// <value>align</value>
		public const string Align = "align";

		/// <summary>
		/// Represents name for the <c>alt</c> HTML attribute ().
		/// </summary>
		/// <value>alt</value>
		public const string Alt = "alt";

		/// <summary>
		/// Represents name for the <c>bgcolor</c> HTML attribute ().
		/// </summary>
		/// <value>bgcolor</value>
		public const string BgColor = "bgcolor";

		/// <summary>
		/// Represents name for the <c>border</c> HTML attribute ().
		/// </summary>
		/// <value>border</value>
		public const string Border = "border";

		/// <summary>
		/// Represents name for the <c>cellpadding</c> HTML attribute ().
		/// </summary>
		/// <value>cellpadding</value>
		public const string CellPadding = "cellpadding";

		/// <summary>
		/// Represents name for the <c>cellspacing</c> HTML attribute ().
		/// </summary>
		/// <value>cellspacing</value>
		public const string CellSpacing = "cellspacing";

		/// <summary>
		/// Represents name for the <c>charset</c> HTML attribute ().
		/// </summary>
		/// <value>charset</value>
		public const string Charset = "charset";

		/// <summary>
		/// Represents name for the <c>checked</c> HTML attribute ().
		/// </summary>
		/// <value>checked</value>
		public const string Checked = "checked";

		/// <summary>
		/// Represents name for the <c>class</c> HTML attribute ().
		/// </summary>
		/// <value>class</value>
		public const string Class = "class";

		/// <summary>
		/// Represents name for the <c>color</c> HTML attribute ().
		/// </summary>
		/// <value>color</value>
		public const string Color = "color";

		/// <summary>
		/// Represents name for the <c>cols</c> HTML attribute ().
		/// </summary>
		/// <value>cols</value>
		public const string Cols = "cols";

		/// <summary>
		/// Represents name for the <c>colspan</c> HTML attribute ().
		/// </summary>
		/// <value>colspan</value>
		public const string ColSpan = "colspan";

		/// <summary>
		/// Represents name for the <c>content</c> HTML attribute ().
		/// </summary>
		/// <value>content</value>
		public const string Content = "content";

		/// <summary>
		/// Represents name for the <c>dir</c> HTML attribute ().
		/// </summary>
		/// <value>dir</value>
		public const string Dir = "dir";

		/// <summary>
		/// Represents name for the <c>disabled</c> HTML attribute ().
		/// </summary>
		/// <value>disabled</value>
		public const string Disabled = "disabled";

		/// <summary>
		/// Represents name for the <c>height</c> HTML attribute ().
		/// </summary>
		/// <value>height</value>
		public const string Height = "height";

		/// <summary>
		/// Represents name for the <c>hidden</c> HTML attribute ().
		/// </summary>
		/// <value>hidden</value>
		public const string Hidden = "hidden";

		/// <summary>
		/// Represents name for the <c>href</c> HTML attribute ().
		/// </summary>
		/// <value>href</value>
		public const string Href = "href";

		/// <summary>
		/// Represents name for the <c>id</c> HTML attribute ().
		/// </summary>
		/// <value>id</value>
		public const string Id = "id";

		/// <summary>
		/// Represents name for the <c>label</c> HTML attribute ().
		/// </summary>
		/// <value>label</value>
		public const string Label = "label";

		/// <summary>
		/// Represents name for the <c>lang</c> HTML attribute ().
		/// </summary>
		/// <value>lang</value>
		public const string Lang = "lang";

		/// <summary>
		/// Represents name for the <c>media</c> HTML attribute ().
		/// </summary>
		/// <value>media</value>
		public const string Media = "media";

		/// <summary>
		/// Represents name for the <c>name</c> HTML attribute ().
		/// </summary>
		/// <value>name</value>
		public const string Name = "name";

		/// <summary>
		/// Represents name for the <c>placeholder</c> HTML attribute ().
		/// </summary>
		/// <value>placeholder</value>
		public const string Placeholder = "placeholder";

		/// <summary>
		/// Represents name for the <c>readonly</c> HTML attribute ().
		/// </summary>
		/// <value>readonly</value>
		public const string ReadOnly = "readonly";

		/// <summary>
		/// Represents name for the <c>rel</c> HTML attribute ().
		/// </summary>
		/// <value>rel</value>
		public const string Rel = "rel";

		/// <summary>
		/// Represents name for the <c>required</c> HTML attribute ().
		/// </summary>
		/// <value>required</value>
		public const string Required = "required";

		/// <summary>
		/// Represents name for the <c>rows</c> HTML attribute ().
		/// </summary>
		/// <value>rows</value>
		public const string Rows = "rows";

		/// <summary>
		/// Represents name for the <c>rowspan</c> HTML attribute ().
		/// </summary>
		/// <value>rowspan</value>
		public const string RowSpan = "rowspan";

		/// <summary>
		/// Represents name for the <c>selected</c> HTML attribute ().
		/// </summary>
		/// <value>selected</value>
		public const string Selected = "selected";

		/// <summary>
		/// Represents name for the <c>size</c> HTML attribute ().
		/// </summary>
		/// <value>size</value>
		public const string Size = "size";

		/// <summary>
		/// Represents name for the <c>span</c> HTML attribute ().
		/// </summary>
		/// <value>span</value>
		public const string Span = "span";

		/// <summary>
		/// Represents name for the <c>src</c> HTML attribute ().
		/// </summary>
		/// <value>src</value>
		public const string Src = "src";

		/// <summary>
		/// Represents name for the <c>start</c> HTML attribute ().
		/// </summary>
		/// <value>start</value>
		public const string Start = "start";

		/// <summary>
		/// Represents name for the <c>style</c> HTML attribute ().
		/// </summary>
		/// <value>style</value>
		public const string Style = "style";

		/// <summary>
		/// Represents name for the <c>summary</c> HTML attribute ().
		/// </summary>
		/// <value>summary</value>
		public const string Summary = "summary";

		/// <summary>
		/// Represents name for the <c>target</c> HTML attribute ().
		/// </summary>
		/// <value>target</value>
		public const string Target = "target";

		/// <summary>
		/// Represents name for the <c>title</c> HTML attribute ().
		/// </summary>
		/// <value>title</value>
		public const string Title = "title";

		/// <summary>
		/// Represents name for the <c>type</c> HTML attribute ().
		/// </summary>
		/// <value>type</value>
		public const string Type = "type";

		/// <summary>
		/// Represents name for the <c>valign</c> HTML attribute ().
		/// </summary>
		/// <value>valign</value>
		public const string Valign = "valign";

		/// <summary>
		/// Represents name for the <c>value</c> HTML attribute ().
		/// </summary>
		/// <value>value</value>
		public const string Value = "value";

		/// <summary>
		/// Represents name for the <c>width</c> HTML attribute ().
		/// </summary>
		/// <value>width</value>
		public const string Width = "width";
	}
}
