namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Preserved drawing element is a placeholder for unsupported element that was loaded from document and only preserved when saving.
	/// </summary>
	public class PreservedDrawingElement : DrawingElement
	{
		/// <summary>
		/// Only the library creates instances, as placeholders for loaded drawings.
		/// </summary>
		internal PreservedDrawingElement(DocumentModel document)
			: base(document)
		{
		}

		/// <summary>
		/// Gets the element type.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.PreservedDrawingElement; }
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			// The loading type is carried over so the copy is preserved the same way as the
			// source.
			var clone = new PreservedDrawingElement(document);
			clone.SetLoadingType(this.GetLoadingType());

			return clone;
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
