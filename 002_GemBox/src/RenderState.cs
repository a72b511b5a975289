/*
 * Carries a shape's drawing state: a Stroke returned by GetBrush, a Brush4 fill returned by
 * GetTransform, an antialiasing flag and an optional layout-cache factory. GetGeometry calls the
 * factory on every request, or returns a new empty PageLayoutCache when no factory is set.
 * CreateNode wraps the state in an axd node.
 */
using System;

internal class RenderState : BreakOpportunity
{
    private Func<PageLayoutCache> layoutFactory;
    private Stroke stroke;
    private Brush4 fill;
    private bool antialiased;

    public Stroke GetBrush()
    {
        return stroke;
    }

    public void SetBrush(Stroke value)
    {
        stroke = value;
    }

    public Brush4 GetTransform()
    {
        return fill;
    }

    public void SetTransform(Brush4 value)
    {
        fill = value;
    }

    public bool IsAntialiased()
    {
        return antialiased;
    }

    public void SetAntialiased(bool value)
    {
        antialiased = value;
    }

    public PageLayoutCache GetGeometry()
    {
        if (layoutFactory == null)
        {
            return new PageLayoutCache();
        }

        return layoutFactory();
    }

    public void SetGeometryFactory(Func<PageLayoutCache> factory)
    {
        layoutFactory = factory;
    }

    public override FloatingObject CreateNode()
    {
        return new axd(this);
    }
}
