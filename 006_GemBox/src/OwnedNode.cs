/// <summary>
/// Node tied to one Host that attaches to a ComponentBase by handing itself to adqh and detaches by
/// handing null. Both search methods follow bftb or bftd links until a TargetNode or null appears.
/// </summary>
internal sealed class OwnedNode : NodeBase<ComponentBase> {
    private Host owner;

    internal OwnedNode(Host owner) {
        this.owner = owner;
    }
    public Host GetOwner() {
        return owner;
    }
    private protected override HostRef GetHostRef() {
        return (HostRef)(object)GetOwner();
    }
    private protected override void AttachTo(ComponentBase component) {
        component.adqh(this);
    }
    private protected override void DetachFrom(ComponentBase component) {
        // The typed null cast selects the OwnedNode overload of adqh.
        component.adqh((OwnedNode)null);
    }
    public TargetNode FindNearestLeft() {
        ComponentBase node = bftb;
        TargetNode target = node as TargetNode;
        // Each non-target node is cast to Host before stepping, so a node that is neither a
        // TargetNode nor a Host throws InvalidCastException. Reaching null ends the walk and
        // returns null.
        for (; node != null && target == null; node = ((Host)(object)node).__n0e7783b00bbd2bbe9bae0326().bftb, target = node as TargetNode) {
        }
        return target;
    }
    public TargetNode FindNearestRight() {
        ComponentBase node = bftd;
        TargetNode target = node as TargetNode;
        // Same walk as above, stepping through bftd.
        for (; node != null && target == null; node = ((Host)(object)node).__n0e7783b00bbd2bbe9bae0326().bftd, target = node as TargetNode) {
        }
        return target;
    }
}
