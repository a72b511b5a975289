/*
 * A doctype node holding a trimmed, non-empty declaration string.
 */
using System;

namespace GemBox.Html
{
	internal sealed class HtmlDocumentType : HtmlNode
	{
		string documentType;
		
		#region Public methods and properties
		
		public HtmlDocumentType(string documentType)
		{
			if(string.IsNullOrEmpty(documentType))
				throw new ArgumentException("Argument cannot be null or empty.", "documentType");
			
			this.documentType = documentType.Trim();
		}
		
		public override HtmlNodeType NodeType
		{
			get { return HtmlNodeType.DocumentType; }
		}
		
		public string DocumentType
		{
			get
			{
				return this.documentType;
			}
			set
			{
				// Trimming before the check means whitespace-only input is rejected; null stays
				// null and reaches the same exception.
				value = value == null ? null : value.Trim();
				
				if(string.IsNullOrEmpty(value))
					throw new ArgumentException("Value cannot be null or empty.", "value");
				
				this.documentType = value;
			}
		}
		
		#endregion
	}
}
