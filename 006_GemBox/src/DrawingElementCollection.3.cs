/*
 * Holds drawing elements under a parent element, plus one DrawingRoot that callers read and
 * replace.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed class DrawingElementCollection : ElementCollection<DrawingElement>
{
	internal DrawingElementCollection(Element parent) : base(parent)
	{
	}

	internal DrawingRoot GetRoot()
	{
		return this.alnc;
	}

	internal void SetRoot(DrawingRoot value)
	{
		// Replaces any earlier root, storing null as given.
		this.alnc = value;
	}
}
