/*
 * A CDATA node whose text must be non-empty; both the constructor and the Data setter enforce
 * this, so the node never holds null or an empty string.
 */
using System;

namespace GemBox.Html
{
	internal sealed class HtmlCData : HtmlNode
	{
		string data;
		
		#region Public methods and properties
		
		public HtmlCData(string data)
		{
			if(string.IsNullOrEmpty(data))
				throw new ArgumentException("Argument cannot be null or empty.", "data");
			
			this.data = data;
		}
		
		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.CData; }
		}
		
		public string Data
		{
			get
			{
				return this.data;
			}
			set
			{
				if(string.IsNullOrEmpty(value))
					throw new ArgumentException("Value cannot be null or empty.", "value");
				
				this.data = value;
			}
		}
		
		#endregion
	}
}
