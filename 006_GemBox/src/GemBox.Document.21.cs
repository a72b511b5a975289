/*
 * Holds a parent element's drawing elements plus a drawing context that callers set and read back.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed class DrawingElementCollection : ElementCollection<DrawingElement> {
    internal DrawingElementCollection(Element parent) : base(parent) {
    }
    internal DrawingContext Context() {
        return alvx;
    }
    internal void Context(DrawingContext value) {
        alvx = value;
    }
}
