/*
 * A list-backed collection of Element2 that is itself an Element2; subclasses decide how new items
 * are made through CreateItem. Count, the indexer, enumeration and Resolve all work on the list.
 * The HashSet from GetItemSet is not touched by any member here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class NodeCollection : Element2, IEnumerable<Element2>, IEnumerable
{
    public abstract Element2 CreateItem();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<Element2> items = new List<Element2>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HashSet<Element2> itemSet = new HashSet<Element2>();

    protected NodeCollection()
    {
    }

    protected List<Element2> GetItems()
    {
        return this.items;
    }

    public HashSet<Element2> GetItemSet()
    {
        return this.itemSet;
    }

    public virtual bool IsReadOnly()
    {
        return false;
    }

    public int GetCount()
    {
        return this.GetItems().Count;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Element2 this[int index]
    {
        get
        {
            return this.GetItems()[index];
        }
        set
        {
            this.GetItems()[index] = value;
        }
    }

    /// <summary>
    /// Resolves the items in list order. Changing the list during the loop makes the List
    /// enumerator throw InvalidOperationException.
    /// </summary>
    public virtual void Resolve()
    {
        foreach (Element2 item in this)
        {
            item.Resolve();
        }
    }

    public IEnumerator<Element2> GetEnumerator()
    {
        return this.GetItems().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
