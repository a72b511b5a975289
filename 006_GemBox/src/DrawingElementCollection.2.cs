/*
 * Collects drawing elements under a parent element, and reads or writes the inherited mxt field as
 * their border.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed class DrawingElementCollection : ElementCollection<DrawingElement>
{
	internal DrawingElementCollection(Element parent) : base(parent)
    { }

	internal Border GetBorder() => base.mxt;

	internal void SetBorder(Border border) => base.mxt = border;
}
