namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Represents a drawing element that has been preserved during document loading for later use when the document is saved.
	/// </summary>
	/// <seealso cref="DocumentModel"/>
	public class PreservedDrawingElement : DrawingElement
	{
		/// <summary>
		/// Instances are created only inside the library while a file is loaded.
		/// </summary>
		internal PreservedDrawingElement(DocumentModel document) : base(document)
		{
		}

		/// <summary>
		/// Gets the type of this document element.
		/// </summary>
		public override ElementType ElementType
		{
			get
			{
				return ElementType.PreservedDrawingElement;
			}
		}

		/// <summary>
		/// Cloning copies only the preserved raw XML snippet, so the copy writes out the same
		/// drawing markup into the destination document on save.
		/// </summary>
		internal override Element Clone(DocumentModel destDocument)
		{
			PreservedDrawingElement newElement = new PreservedDrawingElement(destDocument);
			newElement.PreserveXmlSnippet(this.RawData);
			return newElement;
		}

		internal override void AcceptVisitor(IVisitor visitor)
		{
			visitor.VisitPreservedDrawingElement(this);
		}
	}
}
