/*
 * An HTML CDATA node holding its raw text, which the constructor and the setter both keep non-null
 * and non-empty; whitespace-only text is allowed.
 */
using System;

namespace External.Html
{
    internal sealed class HtmlCData : HtmlNode
	{
	    private string data;

		public HtmlCData(string data)
		{
			if (String.IsNullOrEmpty(data))
				throw new ArgumentException("Value must not be null or empty.", "data");
			this.data = data;
		}

		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.CData; }
		}

		public string Data
		{
			get { return data; }
			set
			{
			    if (String.IsNullOrEmpty(value))
					throw new ArgumentException("Value must not be null or empty.", "value");
				data = value;
			}
		}
	}
}
