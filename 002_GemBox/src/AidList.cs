/*
 * Keeps FontTableCollection nodes as an element collection. Adding a node returns the list itself.
 * Removing a node collapses the result to the first node once only one is left.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

sealed class AidList : List<FontTableCollection>, IElementCollection
{
    public AidList()
    {
    }

    [SpecialName]
    public FontTableCollection GetNode() => this[0];

    System.Collections.Generic.IEnumerable<FontTableCollection> IElementCollection.GetChildren() => this;

    IElementCollection IElementCollection.AddNode(FontTableCollection a)
    {
        Add(a);
        return this;
    }

    IElementCollection IElementCollection.RemoveNode(FontTableCollection a)
    {
        Remove(a);
        // With exactly one node remaining, the caller gets that node instead of the list.
        return Count == 1 ? GetNode() : this;
    }
}
