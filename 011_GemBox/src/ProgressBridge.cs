/*
 * A ResourceOwner preset with fixed flags and fresh buffers, where a null styleSetMap is replaced
 * by a new one.
 */
using System;

internal sealed class ProgressBridge : ResourceOwner
{
    internal readonly bool SuppressEvents;

    internal ProgressBridge(ByteBuffer styleSetMap = null, EventHandler<ResourceEventArgs> parsed = null, bool checkConsistency = false) : base(new ByteBuffer(), styleSetMap ?? new ByteBuffer(), true, true, false, true, false, parsed)
    {
        SuppressEvents = checkConsistency;
    }
}
