internal sealed partial class BatchedDrawPass<T0> : dje<T0> where T0 : unmanaged, IPixel<T0>
{
    public BatchedDrawPass(ImageCache a, ddv b, ImageFrame<T0> c, ProcessingOptions d) : base(a, c, d)
    {
        viewMatrix = b.ajir().awmt();
        useCompositor = b.ajis();
    }

    protected override void Render()
    {
        // The dgq renderer runs and is disposed before the optional compositor attach and before
        // base.Render, so its work comes before both.
        using (FrameRenderer2<T0> renderer = new dgq<T0>(bqsf, bqse, akkf()))
        {
            renderer.__nea8dcac322bcebc51ac1b747();
        }

        if (useCompositor)
            PointExtensions.Attach(new FloatBox2(1f), bqsf, bqse, akkf());

        base.Render();
    }

    protected override void RenderBatch(ImageSource4<T0> a)
    {
        // A new eff is created for each batch and disposed on return; viewMatrix is passed by
        // readonly reference.
        using var batch = new eff<T0>(bqsf, in viewMatrix, true, bqse, akkf());
        batch.akkh(a);
    }
}
