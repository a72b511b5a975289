/*
 * Draws a shape's regions with the stroke and fill held in its RenderState. Region paths come from
 * jiu().GetRegions(). GetTransformedPaths keeps the filled or stroked ones under one transform,
 * and GetCombinedPath produces a single path for the whole shape; both results are cached until
 * InvalidateCache clears them. Bounds are the union of the transformed paths' bounds including the
 * stroke, and Draw sends a single path to DrawPath and several paths to DrawAll.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal abstract class ShapeRenderer<TState> : een<TState> where TState : RenderState
{
    private bool outlined;
    private PathGeometry4[] transformedPaths;
    private PathGeometry4 combinedPath;

    protected ShapeRenderer(TState state) : base(state, state.GetGeometry())
    {
    }

    protected override void InvalidateCache()
    {
        base.InvalidateCache();
        transformedPaths = null;
        combinedPath = null;
    }

    private Stroke GetStroke()
    {
        return apbw().GetBrush();
    }

    protected bool IsOutlined()
    {
        return outlined;
    }

    protected void SetOutlined(bool value)
    {
        // Changing the flag clears the cached paths, because outlining changes how their transform
        // is computed.
        outlined = value;
        InvalidateCache();
    }

    protected double GetStrokeWidth()
    {
        // An invisible stroke counts as zero width, so it neither inflates the bounds nor triggers
        // the outline adjustment.
        if (!GetStroke().IsInvisible())
        {
            return GetStroke().GetThickness();
        }

        return 0d;
    }

    protected virtual EdgeThickness? GetScaleOverride()
    {
        return null;
    }

    private bool HasMeasurer()
    {
        return jiu().HasMeasurer();
    }

    private PathGeometry4[] GetTransformedPaths()
    {
        if (transformedPaths == null)
        {
            PreciseRect bounds = Bounds();
            bool adjusted = false;

            // Inflates the bounds by half the stroke width; a width of 10 adds 5 on every side.
            if (IsOutlined() && GetStrokeWidth() > 0d)
            {
                adjusted = true;
                bounds = PreciseRect.Inflate(bounds, GetStrokeWidth() / 2d);
            }

            EdgeThickness? scaleOverride = GetScaleOverride();
            if (scaleOverride.HasValue)
            {
                adjusted = true;
                bounds = PreciseRect.Inflate(bounds, scaleOverride.GetValueOrDefault());
            }

            Matrix3x2 matrix;
            // When the bounds were inflated, the matrix is rebuilt as a scale between the inflated
            // and original bounds followed by the rotation, flips and alignment. Otherwise jjn()
            // is used unchanged.
            if (adjusted)
            {
                matrix = FloatingObject.ComputeScale(bounds, Bounds());
                Matrix3x2 rotation = FloatingObject.ComputeRotation(bounds, RotationAngle(), FlipHorizontal(), FlipVertical(), HorizontalAlignment(), VerticalAlignment());
                MatrixExtensions.MultiplyBy(ref matrix, in rotation);
            }
            else
            {
                matrix = jjn();
            }

            var paths = new List<PathGeometry4>();
            foreach (PathGeometry4 path in jiu().GetRegions())
            {
                path.afsw(out bool? isFilled, out bool? isStroked);
                // Paths that are neither filled nor stroked are left out, so they affect neither
                // the bounds nor the drawing.
                if (isFilled.GetValueOrDefault() || isStroked.GetValueOrDefault())
                {
                    paths.Add(path.afsu(matrix));
                }
            }

            transformedPaths = paths.ToArray();
        }

        return transformedPaths;
    }

    protected PathGeometry4 GetCombinedPath()
    {
        if (combinedPath == null)
        {
            PathGeometry4[] regions = jiu().GetRegions();
            // A lone region is used as is. Otherwise the first region that is neither filled nor
            // stroked becomes the combined path, and only if there is none are all regions joined
            // under the nonzero fill rule. Every case uses jjn(), not the inflated matrix built
            // for drawing.
            if (regions.Length == 1)
            {
                combinedPath = regions[0].afsu(jjn());
            }
            else
            {
                foreach (PathGeometry4 region in regions)
                {
                    region.afsw(out bool? isFilled, out bool? isStroked);
                    if (!isFilled.GetValueOrDefault() && !isStroked.GetValueOrDefault())
                    {
                        combinedPath = region.afsu(jjn());
                        break;
                    }
                }

                if (combinedPath == null)
                {
                    PathGeometry4.PathBuilder2 builder = new PathGeometry4().afsg();
                    builder.__n43fbeb0b864d6b42c410ccdc(FillRule2.Nonzero);
                    foreach (PathGeometry4 region in regions)
                    {
                        builder.afvk(region.afsu(jjn()));
                    }

                    combinedPath = builder.__nf28eb370c7df9fabe4d34c9d();
                }
            }
        }

        return combinedPath;
    }

    protected sealed override PreciseRect ComputeBounds()
    {
        // Each path's bounds include the current stroke, through GetPathBounds.
        return PreciseRect.UnionOf(GetTransformedPaths().Select(GetPathBounds));
    }

    protected void Draw(DrawingContext3 context, bool stroke, bool fill)
    {
        PathGeometry4[] paths = GetTransformedPaths();
        // The transformed paths are fetched and cached even when a measurer is present, and the
        // method then returns without drawing.
        if (HasMeasurer())
        {
            return;
        }

        switch (paths.Length)
        {
            case 0:
                return;
            case 1:
                PathGeometry4 path = paths[0];
                path.afsw(out bool? isFilled, out bool? isStroked);
                // A single path is stroked only if it is marked stroked, but filled unless it is
                // explicitly marked unfilled: a null isFilled still fills, while a null isStroked
                // does not stroke.
                DrawPath(context, path, stroke && isStroked.GetValueOrDefault(), fill && isFilled != false);
                return;
            default:
                DrawAll(context, stroke, fill);
                return;
        }
    }

    private void DrawAll(DrawingContext3 context, bool stroke, bool fill)
    {
        PathGeometry4[] paths = GetTransformedPaths();
        context.Push();

        // Both bound helpers are built from the whole path set, so every path's brush and stroke
        // are placed against shared absolute bounds rather than the path's own.
        var fillBounds = new TransformBuilder(paths);
        Stroke currentStroke = apbw().GetBrush();
        var strokeBounds = new tp(paths, in currentStroke);

        foreach (PathGeometry4 path in paths)
        {
            path.afsw(out bool? isFilled, out bool? isStroked);

            Brush4 brush = Brush4.jei;
            if (isFilled != false && fill)
            {
                // The fill normally comes from the state's Brush4, and from the stroke's paint
                // when afsd() is true; jfe then combines it with afsb().
                if (!path.afsd())
                {
                    brush = apbw().GetTransform();
                }
                else
                {
                    Stroke paintSource = apbw().GetBrush();
                    brush = paintSource.GetPaint();
                }

                brush = brush.jfe(path.afsb());
                if (!brush.jep())
                {
                    BoundsExtensions.ApplyBounds(ref brush, ref fillBounds, CoordinateMode2.Absolute);
                }
            }

            Stroke pathStroke = default;
            if (isStroked.GetValueOrDefault() && stroke)
            {
                pathStroke = apbw().GetBrush();
                if (!pathStroke.IsInvisible())
                {
                    BoundsExtensions.ApplyBounds(ref pathStroke, ref strokeBounds, CoordinateMode2.Absolute);
                }
            }

            // A path is drawn when its brush has jep() false or its stroke is visible.
            if (!brush.jep() || !pathStroke.IsInvisible())
            {
                context.DrawPath(brush, pathStroke, path);
            }
        }

        context.Pop();
    }

    protected void DrawPath(DrawingContext3 context, PathGeometry4 path, bool stroke, bool fill)
    {
        // With a measurer present the path is replaced by null, so DrawPathCore draws nothing.
        PathGeometry4 target = HasMeasurer() ? null : path;

        Stroke pathStroke = stroke ? apbw().GetBrush() : default;

        Brush4 brush;
        if (!fill)
        {
            brush = Brush4.jei;
        }
        else
        {
            Brush4 source;
            if (!path.afsd())
            {
                source = apbw().GetTransform();
            }
            else
            {
                Stroke paintSource = apbw().GetBrush();
                source = paintSource.GetPaint();
            }

            brush = source.jfe(path.afsb());
        }

        DrawPathCore(context, target, pathStroke, brush);
    }

    private static void DrawPathCore(DrawingContext3 context, PathGeometry4 path, Stroke stroke, Brush4 brush)
    {
        // Nothing is drawn for a null path, when afrw() is true, or when jep() is true and the
        // stroke is invisible.
        if (path == null || path.afrw())
        {
            return;
        }

        if (brush.jep() && stroke.IsInvisible())
        {
            return;
        }

        // Push and Pop bracket the single draw.
        context.Push();
        context.DrawPath(brush, stroke, path);
        context.Pop();
    }

    private PreciseRect GetPathBounds(PathGeometry4 path)
    {
        Stroke stroke = GetStroke();
        return path.afsp(in stroke, true, 0.25);
    }
}
