/*
 * A processing-instruction node with a required non-empty target fixed at construction and
 * optional data, which is trimmed on every set while null stays null.
 */
using System;

namespace GemBox.Html
{
	internal sealed class HtmlProcessingInstruction : HtmlNode
	{
		string data;
		
		#region Public methods and properties
		
		public HtmlProcessingInstruction(string target, string data)
		{
			if(string.IsNullOrEmpty(target))
				throw new ArgumentException("Argument cannot be null or empty.", "target");

			this.Target = target;
			// Assigning through the setter trims the constructor's data as well.
			this.Data = data;
		}
		
		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.ProcessingInstruction; }
		}
		
		public string Target
		{
			get;
		}
		
		public string Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value == null ? null : value.Trim();
			}
		}
		
		#endregion
	}
}
