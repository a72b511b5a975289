internal sealed class ConditionalRenderer : un<ShapeModel> {
    public ConditionalRenderer(ShapeModel slideRenderingDevice) : base(slideRenderingDevice) {
    }

    protected override void Prepare(la canvas, LayoutParams transformState, czp requestType, eaj slideSizeHint, bool isNegative) {
        // Only locked shapes whose value is exactly zero get a bounding box here: the slide width,
        // or zero when negative, by the current height at origin 0,0.
        if (afcy().IsLocked()) {
            if (afcy().llt().ajqb() == 0d) {
                aaxi(new eaj(0d, 0d, isNegative ? 0d : slideSizeHint.afix(), aaya().afiy()));
                __n7e0043f81c410096ad988bcd();
            }
        }
    }

    protected override void RenderContent(LayoutContext context, la canvas, LayoutParams transformState) {
        jdo(context, true, true);
    }
}
