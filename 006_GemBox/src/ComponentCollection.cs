using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

/// <summary>
/// Represents a strongly typed collection of <see cref="AddressHeader"/> objects.
/// </summary>
internal sealed class ComponentCollection : Collection<AddressHeader>
{
    /// <summary>
    /// Header collection that subscribes to each item's change notification and raises Changed for
    /// adds, removes and item edits.
    /// </summary>
    internal ComponentCollection(IList<AddressHeader> list) : base(list)
    {
        foreach (var item in this.Items)
            item.AddChangedHandler(OnItemChanged);
    }

    internal ComponentCollection() { }

    internal event CollectionChangeEventHandler Changed;

    /// <summary>
    /// Returns item in the collection with specified case insensitive name.
    /// </summary>
    /// <param name="name">Name of the document property.</param>
    /// <returns>Document property.</returns>
    public AddressHeader this[string name]
    {
        get
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException(ResourceStrings.GetString(-1865052866));
            }

            foreach (var property in this)
            {
                if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return property;
                }
            }

            // The string lookup is case-insensitive and throws instead of returning null when
            // nothing matches.
            throw new InvalidOperationException(ResourceStrings.GetString(-1865052901) + name + ResourceStrings.GetString(-1865039856));
        }
    }

    public AddressHeader this[MailHeaderField id]
    {
        get
        {
            foreach (var property in this)
            {
                if (property.GetField() == id)
                {
                    return property;
                }
            }

            throw new InvalidOperationException(ResourceStrings.GetString(-1865052901) + id.ToString() + ResourceStrings.GetString(-1865039856));
        }
    }

    /// <summary>
    /// Handles the change of an item and raises the <see cref="Changed"/> event.
    /// </summary>
    private void OnItemChanged(object sender, EventArgs e)
    {
        RaiseChanged(CollectionChangeAction.Refresh, (AddressHeader)sender);
    }

    private void RaiseChanged(CollectionChangeAction action, AddressHeader item)
    {
        if (Changed != null)
        {
            this.Changed(this, new CollectionChangeEventArgs(action, item));
        }
    }

    /// <summary>
    /// The handler is detached before the item is removed, so a removed item no longer raises
    /// Refresh.
    /// </summary>
    private void RemoveItemCore(int index, bool canRaiseEvent)
    {
        var item = this.Items[index];
        item.RemoveChangedHandler(OnItemChanged);
        base.RemoveItem(index);

        if (canRaiseEvent)
            this.RaiseChanged(CollectionChangeAction.Remove, item);
    }

    /// <summary>
    /// Handles replacing of item in the collection.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="item">New item.</param>
    protected override void SetItem(int index, AddressHeader item)
    {
        ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));

        var oldItem = base[index];
        // A replacement is reported as a Remove of the old item followed by an Add of the new
        // item.
        oldItem.RemoveChangedHandler(OnItemChanged);

        base.SetItem(index, item);
        item.AddChangedHandler(OnItemChanged);
        this.RaiseChanged(CollectionChangeAction.Remove, oldItem);
        this.RaiseChanged(CollectionChangeAction.Add, item);
    }

    /// <summary>
    /// Handles adding a new item to the collection.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="item">Item.</param>
    protected override void InsertItem(int index, AddressHeader item)
    {
        ArgumentValidator.NotNull(item, ResourceStrings.GetString(-1865392708));

        base.InsertItem(index, item);
        item.AddChangedHandler(OnItemChanged);
        this.RaiseChanged(CollectionChangeAction.Add, item);
    }

    /// <summary>
    /// Handles removing an item from the <see cref="ComponentCollection"/>.
    /// </summary>
    /// <param name="index">Index.</param>
    protected override void RemoveItem(int index)
    {
        this.RemoveItemCore(index, true);
    }

    /// <summary>
    /// Handles clearing the <see cref="ComponentCollection"/>.
    /// </summary>
    protected override void ClearItems()
    {
        // Remove events are raised for each item before the list is emptied, so handlers still see
        // the full collection.
        foreach (var item in this)
        {
            item.RemoveChangedHandler(OnItemChanged);
            this.RaiseChanged(CollectionChangeAction.Remove, item);
        }
        base.ClearItems();
    }

    /// <summary>
    /// Sets the property value of the built-in document property specified by <paramref name="id"/>.
    /// If the property doesn't exist, it gets created. If null or empty, the property gets removed from the collection if it exists.
    /// </summary>
    /// <param name="id">ID of the document property.</param>
    /// <param name="value">Value to be set.</param>
    internal void Set(MailHeaderField id, string value)
    {
        int i;
        int count;

        if (string.IsNullOrEmpty(value))
        {
            i = 0;
            count = this.Count;

            while (i < count)
            {
                if (this.Items[i].GetField() == id)
                {
                    // Clearing a built-in entry removes every match without raising events. The
                    // count is decreased instead of the index advanced.
                    this.RemoveItemCore(i, false);
                    count--;
                }
                else
                    i++;
            }

            return;
        }

        AddressHeader property;
        if (!this.TryGetByKey(id, out property))
        {
            property = new AddressHeader(id, value);

            property.AddChangedHandler(OnItemChanged);
            // base.InsertItem is called directly, so adding a built-in entry raises no Add event.
            // Its handler is attached here by hand.
            base.InsertItem(this.Count, property);
        }
        else
        {
            property.UpdateValue(value, false, true, true);
        }
    }

    /// <summary>
    /// Sets the property value of the custom document property specified by <paramref name="name"/>.
    /// If the property doesn't exist, it gets created. If null or empty, the property gets removed from the collection if it exists.
    /// </summary>
    /// <param name="name">Name of the document property.</param>
    /// <param name="value">Value to be set.</param>
    internal void Set(string name, string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            this.RemoveByName(name);
            return;
        }

        AddressHeader property;

        if (this.TryGetByName(name, out property))
        {
            property.SetValue(value);
        }
        else
        {
            // Add goes through InsertItem, which attaches the handler and raises Add.
            this.Add(new AddressHeader(name, value));
        }
    }

    /// <summary>
    /// Gets the raw value of the property identified by <paramref name="id"/>. If not found, returns null.
    /// </summary>
    /// <param name="id">ID of the document property.</param>
    internal EditableTextBase FindValue(MailHeaderField id)
    {
        for (var i = 0; i < this.Count; i++)
        {
            if (Items[i].GetField() == id)
            {
                return Items[i].GetRawValue();
            }
        }

        return null;
    }

    /// <summary>
    /// Returns all the entries in the current <see cref="ComponentCollection"/> as a list of read-only <see cref="AddressHeader"/> copies.
    /// </summary>
    internal IList<AddressHeader> CloneEntries()
    {
        var readOnlyProperties = new List<AddressHeader>();
        foreach (var property in this)
        {
            readOnlyProperties.Add(property.ToReadOnly());
        }

        return readOnlyProperties;
    }

    /// <summary>
    /// Checks if the collection contains the built-in document properties with the specified <paramref name="id"/>.
    /// </summary>
    /// <param name="id">ID of the built-in document property.</param>
    public bool Contains(MailHeaderField id)
    {
        return this.IndexOfKey(id) >= 0;
    }

    /// <summary>
    /// Returns the index of the built-in document property <paramref name="id"/> in the current <see cref="ComponentCollection"/>, 
    /// or -1 if the property doesn't exist.
    /// </summary>
    /// <param name="id">ID of the built-in document property.</param>
    public int IndexOfKey(MailHeaderField id)
    {
        for (var i = 0; i < this.Count; i++)
        {
            if (Items[i].GetField() == id)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Removes all the custom document property from the collections with specified <paramref name="name"/>.
    /// </summary>
    /// <param name="name">Name of the document property.</param>
    public bool RemoveByName(string name)
    {
        var removed = false;
        var i = 0;
        var count = this.Count;
        AddressHeader property = null;

        while (i < count)
        {
            property = this.Items[i];
            if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                this.RemoveItemCore(i, true);
                removed = true;
                count--;
            }
            else
                i++;
        }

        // This returns true only when at least one entry was removed.
        return removed;
    }

    /// <summary>
    /// Removes all the builtin document property from the collection with specified <paramref name="id"/>.
    /// </summary>
    /// <param name="id">ID of the built-in document property.</param>
    public bool RemoveByKey(MailHeaderField id)
    {
        var removed = false;
        var i = 0;
        var count = this.Count;
        AddressHeader property = null;

        while (i < count)
        {
            property = this.Items[i];
            if (property.GetField() == id)
            {
                this.RemoveItemCore(i, true);
                removed = true;
                count--;
            }
            else
                i++;
        }

        // As with RemoveByName, the result reflects whether anything was removed.
        return removed;
    }

    /// <summary>
    /// Returns the custom document property <paramref name="name"/> and a value indicating if it was found.
    /// </summary>
    /// <param name="name">Name of the document property.</param>
    /// <param name="property">Out parameter with the returned document property.</param>
    public bool TryGetByName(string name, out AddressHeader property)
    {
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(ResourceStrings.GetString(-1865052916));
        }

        property = null;

        foreach (var item in this)
        {
            if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                property = item;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the built-in document property <paramref name="id"/> and a value indicating if it was found.
    /// </summary>
    /// <param name="id">ID of the built-in document property.</param>
    /// <param name="property">Out parameter with the returned document property.</param>
    public bool TryGetByKey(MailHeaderField id, out AddressHeader property)
    {
        property = null;

        foreach (var item in this)
        {
            if (item.GetField() == id)
            {
                property = item;
                return true;
            }
        }

        return false;
    }
}
