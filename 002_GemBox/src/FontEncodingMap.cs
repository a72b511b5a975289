/*
 * A disabled map. Lookups report nothing found with value 0, setting an index throws
 * NotSupportedException, and Default is one shared instance.
 */
using System;

internal class FontEncodingMap
{
    public static readonly FontEncodingMap Default = new();

    public virtual bool IsEnabled() => false;

    public virtual bool TryGetIndex(int index, out int value)
    {
        value = 0;
        return false;
    }

    public virtual bool TrySetIndex(int index, out int value) => throw new NotSupportedException();
}
