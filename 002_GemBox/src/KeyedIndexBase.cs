/*
 * Base for types that map string keys to integer positions; IndexOf throws KeyNotFoundException
 * for a key missing from the dictionary.
 */
using System.Collections.Generic;

#nullable disable
internal abstract class KeyedIndexBase
{
    protected int _LastIndex;
    protected Dictionary<string, int> _LookupDic = new Dictionary<string, int>();

    protected KeyedIndexBase()
    {
    }

    public int IndexOf(string key) => this._LookupDic[key];

    public abstract void SetPosition(int index);
}
#nullable restore
