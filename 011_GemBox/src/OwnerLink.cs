internal sealed partial class OwnerLink : LinkBase<LinkHost> {
    /// <summary>
    /// Keeps the given container in kxv, which GetOwner returns unchanged.
    /// </summary>
    internal OwnerLink(LinkContainer a) {
        kxv = a;
    }
    public LinkContainer GetOwner() {
        return kxv;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private protected override LinkView GetOwnerView() {
        return (LinkView)(object)GetOwner();
    }
    /// <summary>
    /// Hands this link to the host's aevx; the override below passes null instead.
    /// </summary>
    private protected override void __nc8437e4e41ab695abaf6eb86(LinkHost a) {
        a.aevx(this);
    }
    private protected override void __necec859f806c685429eaf665(LinkHost a) {
        a.aevx((OwnerLink)null);
    }
    /// <summary>
    /// Starting at ancf, each host that is not a LinkTarget is treated as a LinkContainer and
    /// replaced by its link's ancf; returns the first LinkTarget reached, or null when the chain
    /// ends.
    /// </summary>
    public LinkTarget FindParentTarget() {
        LinkHost a = ancf;
        LinkTarget b = (object)a as LinkTarget;
        for (; a != null && b == null; a = ((LinkContainer)(object)a).__n0f47d89a55abadafe5a844e6().ancf, b = (object)a as LinkTarget) {
        }
        return b;
    }
    /// <summary>
    /// Same walk as FindParentTarget, but following anci at every step.
    /// </summary>
    public LinkTarget FindAlternateTarget() {
        LinkHost a = anci;
        LinkTarget b = (object)a as LinkTarget;
        for (; a != null && b == null; a = ((LinkContainer)(object)a).__n0f47d89a55abadafe5a844e6().anci, b = (object)a as LinkTarget) {
        }
        return b;
    }
}
