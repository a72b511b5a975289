/// <summary>
/// Holds a StreamProfileReader source together with a style, layout, annotation and owning
/// Workbook, and builds default nodes or copies. The parent link is kept in step on both sides
/// through the Workbook's aiwl and aiwm members.
/// </summary>
internal sealed class ContainerNode
{
    private Workbook parent;
    private readonly StreamProfileReader source;
    private fuo style;
    private EntryCollection2 layout;
    private cnm annotation;

    public ContainerNode(StreamProfileReader source)
    {
        this.source = source;
    }

    internal StreamProfileReader GetSource()
    {
        return source;
    }

    public fuo GetStyle()
    {
        return style;
    }

    public void SetStyle(fuo value)
    {
        style = value;
    }

    public EntryCollection2 GetLayout()
    {
        return layout;
    }

    public void SetLayout(EntryCollection2 value)
    {
        layout = value;
    }

    public cnm Annotation
    {
        get { return annotation; }
        set { annotation = value; }
    }

    public Workbook GetParent()
    {
        return parent;
    }

    /// <summary>
    /// Calls aiwm(null) on the old parent only when its aiwl() returns this node, then registers
    /// this node with the new one; a null value throws NullReferenceException at value.aiwm.
    /// </summary>
    public void SetParent(Workbook value)
    {
        if (parent?.aiwl() == this)
        {
            parent.aiwm(null);
        }
        value.aiwm(this);
        parent = value;
    }

    public static ContainerNode CreateDefault()
    {
        StreamProfileReader reader = new StreamProfileReader();
        reader.atga().aaub(StringTable.GetLabel(-535150618));
        ContainerNode node = new ContainerNode(reader);
        node.SetStyle(fuo.bdof());
        node.SetLayout(EntryCollection2.Create());
        node.SetParent(new Workbook(DocumentStyle.CreateDefault()));
        return node;
    }

    /// <summary>
    /// The copy gets a new reader rather than sharing source. Style and layout are copied through
    /// bdog and Clone, and a null annotation stays null. SetParent runs last because aiwq is given
    /// the finished copy.
    /// </summary>
    public ContainerNode Clone()
    {
        StreamProfileReader reader = new StreamProfileReader();
        reader.atga().aaub(StringTable.GetLabel(-535150618));
        ContainerNode copy = new ContainerNode(reader);
        copy.SetStyle(GetStyle().bdog());
        copy.SetLayout(GetLayout().Clone());
        copy.Annotation = Annotation?.__n4513f58eb9234026506de239();
        ContainerNode result = copy;
        result.SetParent(GetParent().aiwq(result));
        return result;
    }
}
