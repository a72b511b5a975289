/*
 * Defines a drawing element whose content travels only as metadata: cloning rebinds that metadata
 * to another document, and drawing visitors reach it through Accept.
 */
using GemBox.Document;

// ReSharper disable CheckNamespace
namespace GemBox.Document.Drawing
{
    public class PreservedDrawingElement : DrawingElement
    {
        internal PreservedDrawingElement(DocumentModel document) : base(document)
        {
        }

		public override ElementType ElementType { get { return ElementType.PreservedDrawingElement; } }
		internal override Element Clone(DocumentModel document)
		{
			var clone = new PreservedDrawingElement(document);
			// The metadata from GetMetadata is the only state passed to the clone besides the
			// target document.
			clone.SetMetadata(GetMetadata());
			return clone;
		}
		internal override void Accept(DrawingVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
