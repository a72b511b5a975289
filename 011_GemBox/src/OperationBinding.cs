/// <summary>
/// Render operation whose Execute has the stored pattern draw the base class's Content onto the
/// target with the stored geometry context.
/// </summary>
sealed class OperationBinding : RenderOperation
{
    readonly Annotation4 pattern;
    readonly Geometry3 context;

    public OperationBinding(Annotation4 pattern, Geometry3 context, ContentSource source, PageSize pageSize) : base(source, pageSize)
    {
        this.pattern = pattern;
        this.context = context;
    }

    public override void Execute(RenderTarget target, Bounds3 bounds) =>
        pattern.Draw(target, Content, context);
}
