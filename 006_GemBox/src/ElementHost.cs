/*
 * Presents one fixed-size element that draws through a delegate as an IObjectMap. The map reports
 * a single item at depth 0 and is its own parent. It returns the same size for any id and the same
 * settings for any Replace call, and GetTable throws NotSupportedException.
 */
using System;

internal sealed class ElementHost
    : IObjectMap
{
    // Initialization
    public ElementHost( SizeD line,  Action<DrawingContextBase> area)
    {
        size = line;
        draw = area;
        // The settings carry the size's anzz() and aoab() values as minimum X and minimum Y.
        var rectangle = new RenderSettings();
        rectangle.SetMinX(line.anzz());
        rectangle.SetMinY(line.aoab());
        settings = rectangle;
    }

    // Helpers
    IElementSource IObjectMap.GetTable() => throw new NotSupportedException();

    int IObjectMap.__n832fece2ad84de15087b6267() => 1;

    ISignatureDetails IObjectMap.GetMetrics() => DefaultFactory3.chay();

    int IObjectMap.GetDepth() => 0;

    IObjectMap IObjectMap.GetParent() => this;

    object IObjectMap.Resolve( Type actionType) => null;

    BoundingBox6 IObjectMap.Lookup( int count,  object buffer) => default;

    ExportOptionsBase IObjectMap.Replace( int parentView,  ExportOptionsBase virtualBound) => settings;

    SizeD IObjectMap.GetEntry( int elementId) => size;

    void IObjectMap.Store( int elementId,  object action,  object buffer)
    {
        // buffer must be a DrawingSurface. draw is skipped when CreateDrawingContext returns null,
        // and the context is disposed once draw returns.
        using (var mask = ((DrawingSurface)buffer).CreateDrawingContext(action))
        {
            if (mask != null)
            {
                draw(mask);
            }
        }
    }

    // Properties
    private readonly ExportOptionsBase settings;
    private readonly SizeD size;
    private readonly Action<DrawingContextBase> draw;
}
