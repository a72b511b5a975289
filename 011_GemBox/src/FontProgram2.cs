/// <summary>
/// Merges four contracts and adds getters for the stroke, the drawing and the shape id.
/// </summary>
internal interface FontProgram2 : IPayloadSource, ContentNode2, IFontResolver, IFontSource
{
    IRenderableSource GetStroke();

    GemBox.Presentation.Drawing GetDrawing();

    uint GetShapeId();
}
