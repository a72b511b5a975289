internal sealed partial class LayoutState : LayoutBase, IRenderable, ILayoutMetrics
{
    public LayoutState()
    {
        // Ratio is set here so a new state reads 1 from GetRatio until SetRatio replaces it.
        ratio = 1;
    }

    /// <summary>
    /// Each getter below carries SpecialName, which flags the method in metadata as having a
    /// special name, while its paired setter does not. Every setter stores its argument as given,
    /// with no check for null, NaN or range.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public object GetTag() { return tag; }
    public void SetTag(object a) { tag = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public Canvas GetSource() { return source; }
    public void SetSource(Canvas a) { source = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public System.IO.Stream GetBuffer() { return buffer; }
    public void SetBuffer(System.IO.Stream a) { buffer = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetWeight() { return weight; }
    public void SetWeight(double a) { weight = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public object GetContext() { return context; }
    public void SetContext(object a) { context = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetOffsetX() { return offsetX; }
    public void SetOffsetX(double a) { offsetX = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetOffsetY() { return offsetY; }
    public void SetOffsetY(double a) { offsetY = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetScaleX() { return scaleX; }
    public void SetScaleX(double a) { scaleX = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetScaleY() { return scaleY; }
    public void SetScaleY(double a) { scaleY = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetMarginLeft() { return marginLeft; }
    public void SetMarginLeft(double a) { marginLeft = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetMarginTop() { return marginTop; }
    public void SetMarginTop(double a) { marginTop = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTitle() { return title; }
    public void SetTitle(string a) { title = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabel() { return label; }
    public void SetLabel(string a) { label = a; }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetRatio() { return ratio; }
    public void SetRatio(double a) { ratio = a; }

    /// <summary>
    /// Limit is nullable, so null stands apart from every int value, and SetLimit accepts null to
    /// return to that state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Nullable<int> GetLimit() { return limit; }
    public void SetLimit(System.Nullable<int> a) { limit = a; }

    /// <summary>
    /// Each call returns a new LayoutView built on this instance itself, not on a copy of its
    /// fields.
    /// </summary>
    public override RenderNode CreateView() { return new LayoutView(this); }

    /// <summary>
    /// This member is implemented explicitly, so it can be reached only through an ILayoutMetrics
    /// reference. It asks GetSize for the width on every call and keeps no cached value.
    /// </summary>
    double ILayoutMetrics.GetWidth()
    {
        return GetSize().GetWidth();
    }

    /// <summary>
    /// The height comes from its own GetSize call, separate from the one the width member makes.
    /// </summary>
    double ILayoutMetrics.GetHeight()
    {
        return GetSize().GetHeight();
    }
}
