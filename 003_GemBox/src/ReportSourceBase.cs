/*
 * A named report source whose enabled flag decides whether its sections fill a node tree and
 * whether the subclass wraps its nodes. The tree is built on first request and then cached.
 */
using System;
using System.Collections.Generic;

internal abstract class ReportSourceBase : SourceNode, IDisposable
{
    private readonly string name;
    private NodeTree nodeTree;
    private bool disposed;
    private readonly bool enabled;

    protected ReportSourceBase(bool a, string b)
    {
        enabled = a;
        // A null name becomes empty.
        name = (b ?? string.Empty);
    }

    public bool IsEnabled() => enabled;

    public sealed override string TypeName() => StringTable.GetLabel(-535622774);

    public sealed override string __nf748ff0f9ff48a9c26becddd() => name;

    public NodeTree GetNodeTree()
    {
        if (nodeTree == null)
            nodeTree = BuildNodeTree();

        return nodeTree;
    }

    sealed protected override ReportSourceBase SelfSource() => this;

    private NodeTree BuildNodeTree()
    {
        var a = new NodeTree(this);

        // A disabled source gets an empty tree.
        if (IsEnabled()) {
            foreach (ContentWriter c in GetSections()) {
                a.tne(c);
            }
        }

        return a;
    }

    internal DrawingTarget WrapNode(SourceNode a)
    {
        // A disabled source returns a plain DrawingTarget without calling the subclass.
        if (!IsEnabled())
            return new DrawingTarget(a);

        return CreateWrappedNode(a);
    }

    protected abstract IEnumerable<ContentWriter> GetSections();

    protected abstract DrawingTarget CreateWrappedNode(SourceNode p0);

    public void Dispose()
    {
        // Dispose(true) runs at most once; later calls do nothing.
        if (!disposed) {
            Dispose(true);
            disposed = true;
        }
    }

    protected virtual void Dispose(bool a)
    {
    }

    internal abstract ContentWriter CreateSection(string p0, string p1, bool p2);

    internal IEnumerable<SourceNode> EnumerateChildren()
    {
        // Yields the source itself first, then the tree's items, building the tree if it does not
        // exist yet.
        yield return this;

        foreach (ContentWriter item in GetNodeTree())
            yield return item;
    }

    public override string ToString() => String.Format(null, StringTable.GetLabel(-535461580), __nf748ff0f9ff48a9c26becddd(), IsEnabled());
}
