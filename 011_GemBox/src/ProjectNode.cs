/// <summary>
/// Tree node holding a NodeTree root that is assigned through SetRootNode; GetRootNode,
/// GetNodeStore and NodeStore all return it, so they yield null until it is set.
/// </summary>
internal abstract class ProjectNode : TreeNodeBase<ProjectNode>
{
    private NodeTree rootNode;

    private protected ProjectNode()
    {
    }

    public NodeTree GetRootNode()
    {
        return rootNode;
    }

    private protected sealed override INodeSource GetNodeStore()
    {
        return rootNode;
    }

    private protected sealed override INodeCollection<ProjectNode> NodeStore => rootNode;

    internal void SetRootNode(NodeTree node)
    {
        rootNode = node;
    }
}
