/*
 * A comment node holding its text; the constructor and the setter reject null, but an empty string
 * is allowed, unlike in CDATA nodes.
 */
using System;

namespace GemBox.Html
{
	internal sealed class HtmlComment : HtmlNode
	{
		string comment;
		
		#region Public methods and properties
		
		public HtmlComment(string comment)
		{
			if(comment == null)
				throw new ArgumentNullException("comment");
			
			this.comment = comment;
		}
		
		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.Comment; }
		}
		
		public string Comment
		{
			get
			{
				return this.comment;
			}
			set
			{
				if(value == null)
					throw new ArgumentNullException("comment");
				
				this.comment = value;
			}
		}
		
		#endregion
	}
}
