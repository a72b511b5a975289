/// <summary>
/// Initializes a new instance of this class.
/// </summary>
internal abstract partial class NodeBase2 : NodeBase
{
    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    protected NodeBase2()
    {
    }

    /// <summary>
    /// Builds the table of accepted modes once, before the type is first used, so every later mode
    /// check runs against these five entries.
    /// </summary>
    static NodeBase2()
    {
        aghg = new string[]{
            string.Empty,
            fjr.apuq(-770736982),
            fjr.apuq(-770736986),
            fjr.apuq(-770736974),
            fjr.apuq(-770737023),
        };
    }

    private static bool IsValidMode(string a)
    {
        // Array.IndexOf compares with string equality, so a mode is accepted only if it matches a
        // table entry exactly, including case.
        return System.Array.IndexOf(aghg, a) >= 0;
    }

    public string GetMode()
    {
        return aghh;
    }

    public void SetMode(string a)
    {
        if (IsValidMode(a))
        {
            aghh = a;
        }
        else
        {
            // An unlisted value leaves the stored mode unchanged and throws, with the rejected
            // value formatted into the message.
            throw new System.ArgumentException(string.Format(fjr.apuq(-770737008), a));
        }
    }

    public string GetLabel()
    {
        return aghi;
    }

    public void SetLabel(string a)
    {
        // Unlike SetMode, the label and data setters store any value without checking it.
        aghi = a;
    }

    public object GetData()
    {
        return aghj;
    }

    public void SetData(object a)
    {
        aghj = a;
    }

    /// <inheritdoc/>
    public sealed override INodeVisitor.VisitResult __n4c8b133eabb824da84282859(INodeVisitor a)
    {
        // Each override hands this node back to the visitor, so the visitor picks its handling by
        // node type.
        return a.apjj(this);
    }

    /// <inheritdoc/>
    public sealed override void __n4c8b133eabb824da84282859(INodeVisitor a, Sequence b)
    {
        // The visitor receives the sequence first and this node second.
        a.apjh(b, this);
    }

    /// <inheritdoc/>
    public sealed override double AcceptNumericVisitor(INodeVisitor a)
    {
        return a.apjk(this);
    }

    /// <inheritdoc/>
    public sealed override bool __n4c8b133eabb824da84282859(IBoolVisitor a)
    {
        return a.yxf(this);
    }
}
