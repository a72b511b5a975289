/*
 * Holds the drawing elements of a parent element, passing that parent straight to the generic base
 * collection.
 */
using GemBox.Document.Drawing;

#pragma warning disable 1591

namespace GemBox.Document
{
    internal sealed class DrawingElementCollection : ElementCollection<DrawingElement>
    {
        internal DrawingElementCollection(Element parent) : base(parent)
        {
        }
    }
}
