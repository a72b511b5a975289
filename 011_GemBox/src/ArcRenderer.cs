internal sealed class ArcRenderer : un<cii> {
    public ArcRenderer(cii shape) : base(shape) {
        // The flag is set once at construction, so every instance of this renderer starts with it
        // on.
        jdj(true);
    }

    protected override void Prepare(la canvas, LayoutParams transformState, czp requestType, eaj slideSizeHint, bool isNegative) {
    }

    protected override void RenderContent(LayoutContext context, la canvas, LayoutParams transformState) {
        jdp(context, jdn(), false, true);
        jdo(context, true, false);
        // Opens a state that the final call at the end of this method closes; every branch must
        // reach that call to keep the pairing.
        context.__nf73e9bf21a48136ef100a2ca();
        context.__nacbb0f4994e5fbe51a526766(jdn());
        des transform = aayf();
        // An identity transform is not pushed, which avoids redundant work.
        if (!transform.aaua()) {
            context.__nacbb0f4994e5fbe51a526766(transform);
        }

        if (ArcRenderer.IsEmbeddedShape(afcy())) {
            if (wl.jjs != null) {
                // The embedded content is drawn only when the global handler is present; otherwise
                // nothing is drawn for it.
                using (ebk xfrm = wl.jjs.__ncbcd03277396722f63352397(cjs.wqr(afcy().__n0df86167a50921330dd6b6f9()))) {

                    xfrm.__n4e1925a067f8b93d36690af1(out double px, out double py);

                    bdb p = context.__nacbb0f4994e5fbe51a526766(new etz(px, py));

                    if (p != null) {
                        using (LayoutContext p_ = context.__nacbb0f4994e5fbe51a526766(p)) xfrm.__n4e1925a067f8b93d36690af1(p_, transformState);
                        context.__nacbb0f4994e5fbe51a526766(p, aaya());
                    } else {
                        // Fallback scaling: the content is moved to the target's origin and scaled
                        // by target size over native size, e.g. a 200x100 target and 400x50
                        // content give 0.5 and 2. Zero native sizes are not guarded.
                        des contextEmfScale = new des();
                        contextEmfScale.aatu(aaya().afiv(), aaya().afiw());
                        contextEmfScale.aatw(aaya().afix() / px, aaya().afiy() / py);
                        if (!contextEmfScale.aaua()) {
                            context.__nacbb0f4994e5fbe51a526766(contextEmfScale);
                        }

                        xfrm.__n4e1925a067f8b93d36690af1(context, transformState);
                    }
                }
            }
        } else {
            context.__nacbb0f4994e5fbe51a526766((bdb) afcy(), aaya());
        }

        context.__ndb75daae5f085d974ab42d40();
    }

    /// <summary>
    /// Embedded content is recognised only by kind value 9.
    /// </summary>
    private static bool IsEmbeddedShape(cii shape) {
        return shape.__nef3be304e216ab5d553a5f27() == (eae) 9;
    }
}
