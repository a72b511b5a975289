/*
 * Models a drawing element held only as preserved data. It reports its own element type, clones
 * itself by passing that data on, and sends visitors to their matching overload.
 */
namespace GemBox.Document.Drawing
{
    public class PreservedDrawingElement : DrawingElement
    {
        internal PreservedDrawingElement(DocumentModel document) : base(document)
        {
        }

        public override ElementType ElementType
        {
            get
            {
                return ElementType.PreservedDrawingElement;
            }
        }

        internal override Element Clone(DocumentModel document)
        {
            PreservedDrawingElement clone = new PreservedDrawingElement(document);
            // The clone is built for the target document, which may differ from this element's own
            // document, and then receives this element's preserved data.
            clone.PreservedData(PreservedData());
            return clone;
        }

        internal override void Accept(ElementVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
