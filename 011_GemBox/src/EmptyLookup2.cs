/*
 * A shared do-nothing lookup: it reports itself disabled, and every TryGetIndex misses with index
 * 0. TrySetIndex throws NotSupportedException unless a subclass overrides it.
 */
using System;

internal class EmptyLookup2
{
    public static readonly EmptyLookup2 Instance = new EmptyLookup2();

    public virtual bool IsEnabled()
    {
        return false;
    }

    public virtual bool TryGetIndex(int key, out int index)
    {
        index = 0;
        return false;
    }

    public virtual bool TrySetIndex(int key, out int index)
    {
        throw new NotSupportedException();
    }
}
