/*
 * Base for converters that hold a document package, with static entry points that pass an element
 * reader to the drawing and shape converters.
 */
using GemBox.Document;
using GemBox.Document.Drawing;

internal abstract class InlineConverter
{
    protected readonly IDocumentPackage context;
    protected InlineConverter(IDocumentPackage a)
    {
        this.context = a;
    }
    public static Inline ConvertInline(ElementReader2 a, IDocumentPackage b)
    {
        return DrawingConverter.Create(a, b);
    }
    public static DrawingElement ConvertDrawing(ElementReader2 a, IDocumentPackage b)
    {
        // Gives null when the shape converter's result is not a DrawingElement.
        return (object)ShapeConverter.ConvertElement(a, b) as DrawingElement;
    }
}
