/*
 * Copies the given layouts into an array and hands them to the base class as ChunkNodes.
 */
using System.Collections.Generic;

internal sealed class ItemSequence : bjc
{
    public ItemSequence(List<fwp> layouts)
    {
        ChunkNode[] nodes = layouts.ToArray();
        this.__n3469adbce3cb67201e53d699(nodes);
    }
}
