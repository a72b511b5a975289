/*
 * Pairs an integer level with a CompressionToken list. The constructor argument only sets the
 * list's initial capacity, and Add2 appends to the live list returned by Items.
 */
using System.Collections.Generic;

internal sealed class OrderedItemList
{
    private int level;
    private readonly List<CompressionToken> items;

    public OrderedItemList(int additionalSize)
    {
        items = new List<CompressionToken>(additionalSize);
    }

    public int Level() => level;
    public void SetLevel(int value) => level = value;

    public List<CompressionToken> Items() => items;
    public void Add2(CompressionToken item) => Items().Add(item);
}
