/*
 * Draws a shape's stroke into a form field. RebuildStroke decides whether the stroke geometry and
 * stored bounds must be recomputed, builds the path segments to draw, and hands the resulting
 * field on through mrl. The stroke width, brush and opacity come from the base element's stored
 * values, and setting the width also resets cfan to null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal sealed class ShapeStrokeElement : ShapeElementBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double lastStrokeWidth;

    public double GetStrokeWidth()
    {
        return mpk();
    }

    public void SetStrokeWidth(double value)
    {
        mpl(value);
        cfan = null;
    }

    public ColorSpecification2? GetStrokeBrush()
    {
        return mol();
    }

    public void SetStrokeBrush(ColorSpecification2? value)
    {
        mom(value);
    }

    public double GetOpacity()
    {
        return mor();
    }

    public void SetOpacity(double value)
    {
        mos(value);
        moq(value);
    }

    internal ShapeStrokeElement(ShapeSource2 source)
        : base(source.__n134d211ec1f5141df25a11ca())
    {
        btdw = source;
    }

    private protected override void RebuildStroke()
    {
        bool rebuild = false;
        double strokeWidth = GetStrokeWidth();
        // A rebuild is needed when the width differs from the one used last time, or when the
        // source reports a change.
        if (double.IsNaN(lastStrokeWidth) || lastStrokeWidth != strokeWidth)
        {
            rebuild = true;
            lastStrokeWidth = strokeWidth;
        }
        if (btdw.bqvg(false))
        {
            rebuild = true;
        }
        ElementCollector collector = btdw.bqux();
        Geometry2 geometry = null;
        List<PathSegment> segments;
        // With no collected elements there is nothing to draw, so the stored bounds are left as
        // they are and no path is added.
        if (collector.Count == 0)
        {
            rebuild = false;
            segments = null;
        }
        else if (btdw.bquw())
        {
            // In this branch the collected segments are drawn directly, and geometry is built only
            // when the bounds must be recomputed.
            if (rebuild)
            {
                geometry = collector.bwgr(Matrix3x2.Identity, false);
            }
            segments = collector.bwgx();
        }
        else
        {
            // Otherwise the collected geometry goes through ascm with half the stroke width, using
            // 1 when the width is zero or negative. A width of 4 gives 2, and a width of 0 gives
            // 0.5.
            float halfWidth = (float)((!(strokeWidth > 0.0)) ? 1.0 : strokeWidth) / 2f;
            geometry = collector.bwgr(Matrix3x2.Identity, false).ascm(true, halfWidth, halfWidth);
            segments = TypeConversionExtensions.ToElementList(geometry);
        }
        if (rebuild)
        {
            mrm();
            Bounds options = new Bounds(NamedColors.Black, (strokeWidth > 0.0) ? strokeWidth : 1.0, LineCap.Round, LineJoin.Miter, 10.0, default(ComponentVector));
            // Geometry is non-null here, because every branch that leaves rebuild set also builds
            // it. The bounds use the stroke width (or 1 when it is not positive) and a 0.25
            // argument.
            Bounds3 bounds = geometry.asck(in options, true, 0.25);
            btdw.bnfk(bounds.calc(), bounds.calf(), bounds.cale(), bounds.cald());
            mrn(false);
        }
        BoundingBox3 box = btdw.bnfi();
        FormField created = new FormField(cfam, box.Clone());
        // Translating by the negative box origin lets the path be drawn in the field's local
        // coordinates.
        created.SetMatrix(AffineTransform2.CreateTranslation(-box.bzhp(), -box.bzhq()));
        FormField field = created;
        if (segments != null)
        {
            ChildGroup group = field.FieldWidget;
            group.budg();
            ShapePath path = group.waj().bcxa(segments, ColorSpace3.bdab, FillRule2.Stroke, FillMode.NonzeroWindingNumber, FillMode.NonzeroWindingNumber);
            path.Y(strokeWidth);
            // When no brush is set, ColorConstants.bonj is used.
            path.Background(GetStrokeBrush() ?? ColorConstants.bonj);
            path.X(GetOpacity());
            path.Geometry(LineCap2.Round);
            group.budh(false, false);
        }
        mrl(jlj.Normal, eus.awcf, field);
    }
}
