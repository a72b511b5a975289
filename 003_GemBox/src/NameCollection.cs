/*
 * Keeps a workbook's named items in a list and mirrors each item's definition keys into four key
 * sets: the container layout's name keys, the container style's name and index keys, and the
 * document part's name registry. Adding gives an item its definition and registers its keys.
 * Removing unregisters them and clears the definition. Every add path ends in Add5 and every
 * remove path in Remove3, which keep the list and the key sets in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal sealed class NameCollection : IEnumerable<NamedItem>, IEnumerable
{
    /// <summary>
    /// The list is kept by reference, not copied, so the caller's list and this collection share
    /// changes.
    /// </summary>
    internal NameCollection(Workbook workbook, IList<NamedItem> items)
    {
        this.Workbook = workbook;
        this.Items = items;
    }

    internal NameCollection(Workbook workbook) : this(workbook, new List<NamedItem>())
    {
    }

    public int GetCount()
    {
        return this.Items.Count;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public NamedItem this[int index]
    {
        get
        {
            return this.Items[index];
        }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name; a missing name makes Enumerable.First throw
    /// InvalidOperationException, whereas TryGetItem returns false.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public NamedItem this[string name]
    {
        get
        {
            string name2 = name;
            return this.Items.First((NamedItem c) => c.GetDefinition().GetName() == name2);
        }
    }

    public NamedItem Add3(string name)
    {
        return this.Add2(name, SourceKind.Procedural);
    }

    public NamedItem Add2(string name, SourceKind type)
    {
        NamedItem item = new NamedItem();
        this.Add4(item, name, type);
        return item;
    }

    public void Add4(NamedItem item, string name, SourceKind type)
    {
        this.Add5(item, new NameDefinition(name, null, type));
    }

    public void Clear2()
    {
        // Iterates a snapshot because Remove3 removes from Items during the loop, which would
        // break a live enumeration.
        foreach (NamedItem item in this.Items.ToList())
        {
            this.Remove3(item);
        }
        this.Items.Clear();
    }

    public bool Contains(string name)
    {
        return this.Items.Any((NamedItem c) => c.GetDefinition().GetName() == name);
    }

    public IEnumerator<NamedItem> GetEnumerator()
    {
        return this.Items.GetEnumerator();
    }

    public void Remove2(string name)
    {
        // An unknown name yields null from FirstOrDefault, which Remove3 ignores.
        this.Remove3(this.Items.FirstOrDefault((NamedItem c) => c.GetDefinition().GetName() == name));
    }

    public void Remove3(NamedItem item)
    {
        if (item == null)
        {
            return;
        }
        this.Items.Remove(item);
        // The definition is read before SetDefinition(null) so its four keys can be unregistered;
        // clearing it afterwards lets the item be added again.
        NameDefinition definition = item.GetDefinition();
        Workbook workbook = this.GetWorkbook();
        ContainerNode container = workbook.GetContainer();
        container.GetLayout().GetNameKeys().Remove(definition.GetLayoutKey());
        container.GetStyle().GetNameKeys().Remove(definition.GetStyleKey());
        container.GetStyle().GetIndexKeys().Remove(definition.GetIndexKey());
        workbook.GetDocumentPart().GetNameRegistry().GetNameKeys().Remove(definition.GetGlobalKey());
        item.SetDefinition(null);
    }

    public void RemoveAt2(int index)
    {
        // An index outside the list throws from the list indexer before anything is unregistered.
        this.Remove3(this.Items[index]);
    }

    public bool TryGetItem(string name, out NamedItem value)
    {
        foreach (NamedItem item in this.Items)
        {
            if (item.GetDefinition().GetName() == name)
            {
                value = item;
                return true;
            }
        }
        value = null;
        return false;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    internal Workbook GetWorkbook()
    {
        return this.Workbook;
    }

    internal IList<NamedItem> GetItems()
    {
        return this.Items;
    }

    internal void Add5(NamedItem item, NameDefinition definition)
    {
        // An item still holding a definition, such as one added and not yet removed, is refused.
        if (item.GetDefinition() != null)
        {
            throw new ArgumentException();
        }
        // Names must be unique by ordinal string equality; the check runs before any key is
        // registered, so a rejected add changes nothing.
        if (this.Contains(definition.GetName()))
        {
            throw new ArgumentException(StringTable.GetLabel(-535149400) + definition.GetName() + StringTable.GetLabel(-535149355));
        }
        item.SetDefinition(definition);
        Workbook workbook = this.GetWorkbook();
        ContainerNode container = workbook.GetContainer();
        container.GetLayout().GetNameKeys().Add(definition.GetLayoutKey());
        container.GetStyle().GetNameKeys().Add(definition.GetStyleKey());
        container.GetStyle().GetIndexKeys().Add(definition.GetIndexKey());
        workbook.GetDocumentPart().GetNameRegistry().GetNameKeys().Add(definition.GetGlobalKey());
        // The item joins the list only after its keys are registered.
        this.Items.Add(item);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Workbook Workbook;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<NamedItem> Items;
}
