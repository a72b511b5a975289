internal sealed partial class OwnerLink : bwe<ckp> {
    internal OwnerLink(aut ownerElement) { owner = ownerElement; }
    public aut GetOwner() { return owner; }

    /// <summary>
    /// The cast throws if the owner is not an xt.
    /// </summary>
    private protected override xt GetOwnerXt() { return (xt)(object)GetOwner(); }

    /// <summary>
    /// Attaching registers this link on the element through zpo; detaching clears it by passing
    /// null.
    /// </summary>
    private protected override void AttachTo(ckp element) { element.zpo(this); }

    private protected override void DetachFrom(ckp element) { element.zpo((OwnerLink)null); }

    /// <summary>
    /// Starts at bgjx and keeps following each element's own owner link bgjx until it reaches an
    /// fcx or runs out, returning null if none is found.
    /// </summary>
    public fcx FindPrevChart() {
        var current = bgjx;
        var chart = (object)current as fcx;
        for (; current != null && chart == null; current = ((aut)(object)current).__n4bd5d2c6f9dd7f6d310907ea().bgjx, chart = (object)current as fcx) { }

        return chart;
    }

    /// <summary>
    /// Mirrors FindPrevChart but walks through bgjz.
    /// </summary>
    public fcx FindNextChart() {
        var current = bgjz;
        var chart = (object)current as fcx;
        for (; current != null && chart == null; current = ((aut)(object)current).__n4bd5d2c6f9dd7f6d310907ea().bgjz, chart = (object)current as fcx) { }

        return chart;
    }
}
