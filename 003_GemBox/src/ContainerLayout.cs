/// <summary>
/// Sizes and draws a ConfigurableContainer; only interactive containers get their own box here, and
/// the others skip layout and draw through ackc.
/// </summary>
internal sealed class ContainerLayout : LayoutBase<ConfigurableContainer>
{
    public ContainerLayout(ConfigurableContainer a) : base(a) { }

    protected override void LayoutContainer(
        RenderContext a, PaintState b, TextLine c, Rect d, bool e)
    {
        if (akiu().IsInteractive())
        {
            double w;
            var b0 = wbf();
            // Example: when aadg().aokl() is 0, the width is d.zwr(), or 0 if e is set; otherwise
            // it keeps wbf()'s width. The height is wbf()'s zws() plus 5, so 20 becomes 25.
            if (akiu().aadg().aokl() == 0)
            {
                w = e ? 0 : d.zwr();
            }
            else
            {
                w = b0.zwr();
            }

            var h = b0.zws() + 5;
            wam(new Rect(0, 0, w, h));

            // Cached layout is cleared after wam so that later reads see the new box.
            ResetLayoutCache();
        }
    }

    protected override void DrawContainer(
        akx a, RenderContext b, PaintState c)
    {
        if (akiu().IsInteractive())
        {
            var bx = wbf();
            bx.zwp(new Insets(0, -2.5, 0, -2.5));
            ackd(a, new ffd().anqo().__n274288e4628aa14ea47202ca(bx, true, true).__n37a062ed8d432e128c76cc82(), true, true);
        }
        else
        {
            ackc(a, true, true);
        }
    }
}
