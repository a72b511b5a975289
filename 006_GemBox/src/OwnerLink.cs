internal sealed partial class OwnerLink : LinkBase<LinkTarget> {
    internal OwnerLink(HostNode owner) {
        avec = owner;
    }
    public HostNode GetOwner() {
        return avec;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private protected override HostBase GetBaseOwner() {
        return (HostBase)(object)GetOwner();
    }
    private protected override void AttachTo(LinkTarget target) {
        // Attaching registers this link on the target through adsn. Detaching passes null to the
        // same method to clear it.
        target.adsn(this);
    }
    private protected override void DetachFrom(LinkTarget target) {
        target.adsn((OwnerLink)null);
    }
    /// <summary>
    /// Starts at bfss and follows each node's own bfss link until it reaches a HostWindow. It
    /// returns null when the chain ends first. Every node skipped on the way must be a HostNode, or
    /// the cast throws.
    /// </summary>
    public HostWindow FindPrimaryHost() {
        LinkTarget node = bfss;
        HostWindow host = (object)node as HostWindow;
        for (; node != null && host == null; node = ((HostNode)(object)node).__n222e2afa3fef1f7bba24824a().bfss, host = (object)node as HostWindow) {
        }
        return host;
    }
    /// <summary>
    /// Same walk as FindPrimaryHost, but it follows the bfsu link at each step.
    /// </summary>
    public HostWindow FindSecondaryHost() {
        LinkTarget node = bfsu;
        HostWindow host = (object)node as HostWindow;
        for (; node != null && host == null; node = ((HostNode)(object)node).__n222e2afa3fef1f7bba24824a().bfsu, host = (object)node as HostWindow) {
        }
        return host;
    }
}
