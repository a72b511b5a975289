/// <summary>
/// Walks upward from a node through Parent().aqlr() until it reaches a ContainerBlock, and returns
/// null if the chain ends first.
/// </summary>
internal static class PageTreeExtensions {
    public static ContainerBlock FindPage(this ChainedNode node) {
        ChainedNode nodeTemp;
        for (; !(node is ContainerBlock) && node != null; node = nodeTemp) {
            var parent = node.Parent();
            nodeTemp = parent?.aqlr();
        }
        return node as ContainerBlock;
    }
}
