/// <summary>
/// Mutable holder for the fill, stroke, text and outline brushes, the render mode, the shading
/// model and a 4x4 transform used when painting, each starting from a preset default. The setters
/// store values as given, with no null or range checks, so a caller can replace any single setting
/// without touching the others.
/// </summary>
internal sealed class PaintSettings
{
    private ContextType fillBrush = PaintPresets.Default;
    private ContextType strokeBrush = PaintPresets.Default;
    private ContextType textBrush = BrushPresets.Default;
    private ContextType outlineBrush = OutlinePresets.Default;
    private RenderMode renderMode = RenderModePresets.Default;
    /// <summary>
    /// Each PaintSettings instance gets a newly created DefaultShading object.
    /// </summary>
    private ShadingModel shading = new DefaultShading();
    /// <summary>
    /// Matrix4x4 is a struct, so GetTransform returns a copy; changing that copy has no effect here
    /// until it is passed back through SetTransform.
    /// </summary>
    private System.Numerics.Matrix4x4 transform = IdentityTransforms.Identity;

    public PaintSettings()
    {
    }

    public ContextType GetFillBrush() => fillBrush;

    public void SetFillBrush(ContextType value)
    {
        fillBrush = value;
    }

    public ContextType GetStrokeBrush() => strokeBrush;

    public void SetStrokeBrush(ContextType value)
    {
        strokeBrush = value;
    }

    public ContextType GetTextBrush() => textBrush;

    public void SetTextBrush(ContextType value)
    {
        textBrush = value;
    }

    public ContextType GetOutlineBrush() => outlineBrush;

    public void SetOutlineBrush(ContextType value)
    {
        outlineBrush = value;
    }

    public RenderMode GetRenderMode() => renderMode;

    public void SetRenderMode(RenderMode value)
    {
        renderMode = value;
    }

    public ShadingModel GetShading() => shading;

    public void SetShading(ShadingModel value)
    {
        shading = value;
    }

    public System.Numerics.Matrix4x4 GetTransform() => transform;

    public void SetTransform(System.Numerics.Matrix4x4 value)
    {
        transform = value;
    }
}
