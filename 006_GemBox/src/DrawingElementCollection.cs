/*
 * Holds drawing elements for an owner element and passes null as the second base argument.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed class DrawingElementCollection : ElementCollection<DrawingElement>
{
	internal DrawingElementCollection(Element owner) : base(owner, null) { }
}
