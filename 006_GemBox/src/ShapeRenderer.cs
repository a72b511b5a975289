internal sealed partial class ShapeRenderer : LayoutRenderer<ShapeElement> {
    public ShapeRenderer(ShapeElement element) : base(element) {
    }

    /// <summary>
    /// Only when akaj() is true. Width is the bounds width unless xbe().ahzl() is 0, then 0 on the
    /// first call or the available width after. Height adds 5: bounds 100 by 20 with a nonzero ahzl
    /// gives a 100 by 25 shape.
    /// </summary>
    protected override void __neb7c3c7f6a84b50cc102adaf(csl context, RangeHolder range, cvx options, gfz available, bool isFirst) {
        if (Element().akaj()) {
            double width, height;
            gfz bounds = tmr();

            if (Element().xbe().ahzl() == 0d) {
                width = isFirst ? 0d : available.auqd();
            } else {
                width = bounds.auqd();
            }

            height = bounds.auqe() + 5d;
            this.AddShape(new gfz(0d, 0d, width, height));
            __n13dd73ec0935ffc4d14a2c29();
        }
    }

    /// <summary>
    /// With akaj() false only azhq runs; otherwise the bounds are adjusted by the cgy values before
    /// azhr draws.
    /// </summary>
    protected override void __n13dd73ec0935ffc4d14a2c29(wc target, csl context, RangeHolder range) {
        if (Element().akaj()) {
            gfz bounds = tmr();
            bounds.auqb(new cgy(0d, -2.5, 0d, -2.5));
            azhr(target, new drn().ahhz().__n045664554697aff14e06f863(bounds, true, true).__n762a6ca84c88ec3f65b83fce(), true, true);
        } else {
            azhq(target, true, true);
        }
    }
}
