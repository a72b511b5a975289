/// <summary>
/// A scene node that holds a fixed BreakKind and one settable flag. Formatting and visiting hand
/// the node straight back to the context, its double-valued override reports 0.0, and it never
/// merges under a hyphenator.
/// </summary>
internal sealed class LayoutNode3 : SceneContainer
{
    private readonly BreakKind kind;

    private bool flag;

    public LayoutNode3(BreakKind kind, Border2 border = null)
    {
      this.kind = kind;
      this.bisc(border);
    }

    public BreakKind Owner() => this.kind;

    public bool GetFlag() => this.flag;

    public void SetFlag(bool value) => this.flag = value;

    public override FormatContext.fnt __nfaf07863e81a7e37ae503b08(FormatContext context) => context.bbfs(this);

    public override void Visit(FormatContext context, RenderTarget target) => context.bbct(target, this);

    public override double __n4e895abeaba1d53ea7977bce(FormatContext context) => 0.0;

    public override bool CanMerge(SoftHyphenator hyphenator) => false;
}
