/*
 * Mutable holder for a shape's list of attribute key/value pairs, a list of names and a ShapeType,
 * with plain field accessors that neither validate nor copy, so callers share the lists they set.
 */
using GemBox.Document.Drawing;
using System.Collections.Generic;

internal sealed class ShapeInfo
{
    private List<KeyValuePair<string, string>> attributes;
    private List<string> names;
    private ShapeType shapeType;
    public List<KeyValuePair<string, string>> Attributes { get => attributes; set => attributes = value; }
    public List<string> GetNames()
    {
        return names;
    }
    public void SetNames(List<string> value)
    {
        names = value;
    }
    public ShapeType GetShapeType()
    {
        return shapeType;
    }
    public void SetShapeType(ShapeType value)
    {
        shapeType = value;
    }
}
