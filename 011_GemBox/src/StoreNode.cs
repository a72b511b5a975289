/// <summary>
/// Holds a key, value and options set once at construction, plus a flag that starts false and can
/// be changed at any time. Both visitor Accept overloads hand this node to the visitor's fuu.
/// Weight requests return 0.0, and flag visitors get false without being called.
/// </summary>
internal sealed class StoreNode : VisitableNode
{
    private PageKey key;
    private PageValue value;
    private PageOptions options;
    private bool flagged;

    public StoreNode(PageKey key, PageValue value, PageOptions options, InitOptions initOptions = null)
    {
        this.key = key;
        this.value = value;
        this.options = options;
        // initOptions defaults to null and is passed to xfh unchanged.
        xfh(initOptions);
    }
    
    public PageKey GetKey() => key;
    public PageValue GetValue() => value;
    public PageOptions GetOptions() => options;
    public bool IsFlagged() => flagged;
    public void SetFlagged(bool flagged) => this.flagged = flagged;
    
    public override INodeVisitor.VisitResult Accept(INodeVisitor visitor) => visitor.fuu(this);
    public override void Accept(INodeVisitor visitor, VisitContext context) => visitor.fuu(context, this);
    public override double AcceptWeight(INodeVisitor visitor) => 0.0;
    public override bool Accept(IFlagVisitor visitor) => false;
}
