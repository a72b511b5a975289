/*
 * A document type node holding its declaration text trimmed of surrounding whitespace.
 */
using System;

namespace External.Html
{
    internal sealed class HtmlDocumentType : HtmlNode
	{
		private string type;

		public HtmlDocumentType(string type)
		{
			if (String.IsNullOrEmpty(type))
				throw new ArgumentException("Value must not be null or empty.", "type");
			this.type = type.Trim();
		}

		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.DocumentType; }
		}

		public string DocumentType
		{
			get { return type; }
			set
			{
				// Trimming before the check means a whitespace-only value such as "  " is
				// rejected; null stays null and is rejected too.
				value = value == null ? null : value.Trim();
				if (String.IsNullOrEmpty(value))
					throw new ArgumentException("Value must not be null or empty.", "value");
				type = value;
			}
		}
	}
}
