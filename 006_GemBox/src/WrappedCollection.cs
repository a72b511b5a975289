/*
 * Presents a named collection of native items as typed elements. Each item is converted with
 * FromNative when it is read, and with ToNative when an element is removed. All storage and lookup
 * live in the source collection, so every read calls FromNative again and changes show up at once.
 * Subclasses supply the conversion in both directions.
 */
#pragma warning disable 1591

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal abstract class WrappedCollection<TElement, TTag> : IEnumerable<TElement>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Frame context;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly NamedItemCollection4 source;

    protected abstract TElement FromNative(SheetDefinition native);

    protected abstract SheetDefinition ToNative(TElement element);

    private protected WrappedCollection(NamedItemCollection4 source)
    {
        this.source = source;
    }

    internal Frame GetContext()
    {
        return context;
    }

    internal NamedItemCollection4 GetSource()
    {
        return source;
    }

    public int Count()
    {
        return GetSource().GetCount();
    }

    public TElement Insert(TextValue2 value, string name, EntryOptions options)
    {
        // Adds the value to the source first, then converts the definition it wraps for the
        // caller.
        GetSource().Add4(value, name, options);
        return FromNative(value.GetSource());
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TElement this[int index]
    {
        get { return FromNative(GetSource()[index].GetSource()); }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TElement this[string name]
    {
        get { return FromNative(GetSource()[name].GetSource()); }
    }

    public void Clear()
    {
        GetSource().Clear3();
    }

    public bool ContainsKey(string name)
    {
        return GetSource().ContainsName(name);
    }

    public IEnumerator<TElement> GetEnumerator()
    {
        // The projection is lazy: FromNative runs for each item as the enumerator advances, over
        // the source as it stands at that moment.
        return Enumerable.Select<TextValue2, TElement>(GetSource(), item => FromNative(item.GetSource())).GetEnumerator();
    }

    public void Remove(string name)
    {
        GetSource().RemoveByName(name);
    }

    public void Remove(TElement element)
    {
        // Removal goes by the name of the converted definition, so that name must match an entry
        // in the source.
        GetSource().RemoveByName(ToNative(element).GetName());
    }

    public void RemoveAt(int index)
    {
        GetSource().RemoveAt2(index);
    }

    public bool TryGetValue(string name, out TElement element)
    {
        TextValue2 value;
        if (!GetSource().TryGetByName(name, out value))
        {
            // A missing name yields the default element and false.
            element = default(TElement);
            return false;
        }

        element = FromNative(value.GetSource());
        return true;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
