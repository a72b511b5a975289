internal sealed partial class DenseRenderPass<TPixel> : ScaleKernelBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {

    public DenseRenderPass(RenderContext2 context, hfk options, Canvas3<TPixel> canvas, BoxRect bounds) : base(context, canvas, bounds) {
        mfi = options.bmep().abbe();
        mfh = options.bmeq();
    }

    /// <summary>
    /// Runs the fsj processor first, then the ofu step with value 1 only when mfh is set, and the
    /// base rendering last.
    /// </summary>
    protected override void RenderCore() {

        using (ImageProcessor<TPixel> processor = new fsj<TPixel>(cffm, cffl, ablb()))
            processor.__n5280d3b05feb6cca5b6aeea8();

        if (mfh)
            mh.ofu(new ear(1f), cffm, cffl, ablb());

        base.RenderCore();
    }

    protected override void __ndb73e96df0c726952261adaf(ImageSource2<TPixel> source) {
        // A new ekw is built from mfi for each source and disposed when the method returns.
        using var filter = new ekw<TPixel>(cffm, mfi, true, cffl, ablb());
        filter.abld(source);
    }
}
