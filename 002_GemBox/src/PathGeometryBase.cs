/*
 * Base for shapes that produce contour segments inside a rectangular area. Subclasses supply
 * bounds, segments and a size transform. The helpers look up numeric parameters with defaults and
 * build segments from a resource bundle by merging the area size, the bundle's items and the
 * instance parameters into one context, then rendering each source at the area's top-left corner.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

abstract class PathGeometryBase
{
    private readonly IDictionary<string, double> parameters;

    /// <summary>
    /// Gets shape's bounds inside specified area.
    /// </summary>
    /// <param name="area">Area.</param>
    /// <returns>Shape's bounds.</returns>
    public abstract PreciseRect GetBounds(RectangleView area);

    /// <summary>
    /// Gets contour-segments inside specified area.
    /// </summary>
    /// <param name="area">Area.</param>
    /// <returns>Contour-segments inside specified area.</returns>
    public abstract PathGeometry4[] GetContourSegments(RectangleView area);

    public abstract DoubleSize ApplyTransform(DoubleSize size);

    protected PathGeometryBase(IDictionary<string, double> parameters)
    {
        this.parameters = parameters;
    }

    /// <summary>
    /// Falls back to defValue when there are no parameters or the key is absent.
    /// </summary>
    protected double GetParameter(string key, double defValue)
    {
        if (parameters == null || !parameters.TryGetValue(key, out var value))
            return defValue;

        return value;
    }

    public virtual bool IsPathClosed()
    {
        return false;
    }

	public static PathGeometry4[] CreatePolygon(Vector2[] polygon)
    {
        return new PathGeometry4[]
        {
            new PathGeometry4().BeginNewSubpath().SetWindingRule(FillRule2.Nonzero)
                .AddLines(polygon, polygon.Length, true, true).EndSubpath()
        };
    }

    protected PathGeometry4[] GetContourSegments(RectangleView area, APattern p)
    {
        ResourceBundle bundle = CApHelper.GetResources(p);
        return GetContourSegments(area, bundle);
    }

    protected ExpressionContext CreateParameters(RectangleView area, ResourceBundle bundle)
    {
        // The context is filled in this order: area size, then primary items, then instance
        // parameters by key, then secondary items.
        var transformParams = new ExpressionContext(area.Width(), area.Height());
        transformParams.AddRange(bundle.GetPrimaryItems());
        if (parameters != null)
        {
            foreach (var pair in parameters)
            {
                transformParams[pair.Key] = pair.Value;
            }
        }
        transformParams.AddRange(bundle.GetSecondaryItems());

        return transformParams;
    }

	protected PathGeometry4[] GetContourSegments(RectangleView area, ResourceBundle bundle)
    {
        if (bundle == null)
        {
            // Without a bundle, the whole area becomes a single rectangle path.
            return new PathGeometry4[]
            {
                new PathGeometry4().BeginNewSubpath()
                    .AddRectangle(new PreciseRect(area.Left(), area.Top(), area.Width(), area.Height()), true, true).EndSubpath()
            };
        }

        var transformParams = CreateParameters(area, bundle);
        return bundle.GetSources()
            .OrderBy(GetOrder)
            .Select(source => source.Render(transformParams, GeometryHelpers.CreateVector(area.Left(), area.Top())))
            .ToArray();
    }

    /// <summary>
    /// Sources sort by this key: open with other smoothing 0, open with None 1, closed with other
    /// smoothing 2, closed with None 3. Open paths therefore render before closed ones.
    /// </summary>
    private static int GetOrder(PathGeometry3 source)
    {
        int order = 0;
        if (source.GetIsClosed())
            order += 2;

        if (source.GetSmoothing() == BlendModeXml.None)
            order++;

        return order;
    }
}
