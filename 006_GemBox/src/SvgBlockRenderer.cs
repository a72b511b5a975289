internal sealed partial class SvgBlockRenderer : LayoutRenderer<SvgElement> {
    /// <summary>
    /// Clipping is switched on at construction for every SVG block.
    /// </summary>
    public SvgBlockRenderer(SvgElement element) : base(element) {
        SetClipping(true);
    }

    /// <summary>
    /// Left empty: no layout work happens for this element.
    /// </summary>
    protected override void __neb7c3c7f6a84b50cc102adaf(csl context, RangeHolder range, cvx options, gfz available, bool isFirst) {
    }

    protected override void __n13dd73ec0935ffc4d14a2c29(wc target, csl context, RangeHolder range) {
        azhr(target, azhp(), false, true);
        azhq(target, true, false);
        target.__n57ce1bf270558a46da1adb13();
        target.__n0e9637501d12a62f4a04e7e3(azhp());

        // The tmw() transform is applied only when augo() is false.
        gcv transform = tmw();

        if (!transform.augo()) {
            target.__n0e9637501d12a62f4a04e7e3(transform);
        }

        // For SVG content, nothing is drawn unless fmt.aqwd is non-null and either there is no
        // clip (clip equals default(cgy)) or bounds.auqc(clip) holds.
        if (IsSvg(Element())) {
            if (fmt.aqwd != null) {
                gfz bounds = tmr();
                cgy clip = Element().__n1e46fd764896ad910ff7b610();
                bool hasClip = clip != default(cgy);

                if (!hasClip || bounds.auqc(clip)) {
                    if (hasClip) {
                        target.__n0e9637501d12a62f4a04e7e3(bounds);
                    }

                    // The rendered image is looked up in the target's cache by the element's key,
                    // so repeated draws of one element reuse it.
                    object key = Element().__ncae215c4bf8b7e0db859b9a5();
                    fwq cached = target.__nf5d1f1f93ae78a0a6e2c4e3b(key);

                    if (cached == null) {
                        // On a cache miss the image is loaded and measured; both the image and any
                        // cache target are disposed by the using blocks.
                        using (mi image = fmt.aqwd.__n1357d3eda812322cf74ad52e(cjx.aadm(Element().__nd849fb596c15a36e5138c285()))) {
                            double width, height;
                            image.__n30f480275e9dd28c80a1312c(out width, out height);

                            // When the target gives a cache target, the image is drawn into it and
                            // the out value cached receives the entry drawn below.
                            using (wc cacheTarget = target.__n0e9637501d12a62f4a04e7e3(key, new dvf(width, height), out cached)) {
                                if (cacheTarget != null) {
                                    image.__n30f480275e9dd28c80a1312c(cacheTarget, context);
                                } else {
                                    // Without a cache target the image is drawn straight onto
                                    // target, moved to the bounds origin and scaled to fit: a 200
                                    // by 100 image in 400 by 50 bounds scales by 2 and 0.5.
                                    transform = default(gcv);
                                    transform.augj(bounds.auqb(), bounds.auqc());
                                    transform.augl(bounds.auqd() / width, bounds.auqe() / height);

                                    if (!transform.augo()) {
                                        target.__n0e9637501d12a62f4a04e7e3(transform);
                                    }

                                    image.__n30f480275e9dd28c80a1312c(target, context);
                                }
                            }
                        }
                    }

                    // Reached on a cache hit or after caching succeeds; either way the cached
                    // entry is drawn into the bounds.
                    if (cached != null) {
                        target.__n0e9637501d12a62f4a04e7e3(cached, bounds);
                    }
                }
            }
        } else {
            // Non-SVG elements are cast to fwq and drawn into tmr() directly.
            target.__n0e9637501d12a62f4a04e7e3((fwq)Element(), tmr());
        }

        target.__n5b7674dbda4fa6c763be2b51();
    }

    /// <summary>
    /// True only when __n4aca9f6f13d75977b8ff497b() returns coy.Svg.
    /// </summary>
    private static bool IsSvg(SvgElement element) {
        return element.__n4aca9f6f13d75977b8ff497b() == coy.Svg;
    }
}
