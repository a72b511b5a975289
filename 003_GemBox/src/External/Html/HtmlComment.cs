/*
 * An HTML comment node whose text may be changed after construction, but the constructor and
 * setter both reject null or empty text with ArgumentException.
 */
using System;

namespace External.Html
{
    internal sealed class HtmlComment : HtmlNode
	{
	    private string comment;

		public HtmlComment(string comment)
		{
			if (String.IsNullOrEmpty(comment))
				throw new ArgumentException("Value must not be null or empty.", "comment");
			this.comment = comment;
		}

		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.Comment; }
		}

		public string Comment
		{
			get { return comment; }
			set
			{
			    if (String.IsNullOrEmpty(value))
					throw new ArgumentException("Value must not be null or empty.", "value");
				comment = value;
			}
		}
	}
}
