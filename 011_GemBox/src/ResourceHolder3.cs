/*
 * Holds a PdfDocument and a ColorSpace3 state. The document is exposed through IStyleProvider2,
 * and the state through ColorRange's explicit get, set and update members. A null style falls back
 * to ColorSpace3.Default.
 */
#nullable restore

internal class ResourceHolder3 : ColorRange, IStyleProvider2
{
    protected readonly PdfDocument Resource;
    protected ColorSpace3 Style;

    internal ResourceHolder3(PdfDocument resource, ColorSpace3? style = null)
    {
        this.Resource = resource;
        this.Style = style ?? ColorSpace3.Default;
    }

    public ColorSpace3 GetStyleOrDefault()
    {
        // The field is passed by ref, so ResolveState can replace the stored style.
        return GraphicsStateExtensions.ResolveState(this, ref this.Style);
    }

    PdfDocument IStyleProvider2.GetStyle()
    {
        return this.Resource;
    }

    ColorSpace3 ColorRange.GetState()
    {
        return this.Style;
    }

    void ColorRange.SetState(ColorSpace3 value)
    {
        this.Style = value;
    }

    void ColorRange.UpdateState(ColorSpace3 value)
    {
        this.Style = value;
    }
}
