using GemBox.Document.Tracking;
using System.Diagnostics.CodeAnalysis;
namespace GemBox.Document.Drawing
{
    /// <summary>
    /// Represents the drawing element that is preserved when document is imported but is not supported for editing.
    /// </summary>
    public class PreservedDrawingElement : DrawingElement
    {
        internal PreservedDrawingElement(DocumentModel document) : base(document)
        {
        }

        /// <summary>
        /// Gets the element type of current instance.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.PreservedDrawingElement; }
        }

        internal override Element CloneCore(DocumentModel cloneTo)
        {
            var clone = new PreservedDrawingElement(cloneTo);
            // The clone holds the same behavior reference as the source, because preserved content
            // is carried over unchanged rather than rebuilt.
            clone.SetBehaviorInternal(BehaviorInternal);

            return clone;
        }

        internal override void CloneInternal(Core.DocumentCloner documentCloner)
        {
            documentCloner.CloneInternal(this);
        }
    }
}
