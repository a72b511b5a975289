/// <summary>
/// Value-converter node that can be split, sliced and indexed into further nodes.
/// </summary>
internal interface INodeSplitter : IValueConverter
{
    void Split(int index, out INodeSplitter node, out INodeSplitter rest);
    INodeSplitter GetChild(int value);
    INodeSplitter Slice(int index, int value);
    INodeSplitter GetAt(int index);
}
