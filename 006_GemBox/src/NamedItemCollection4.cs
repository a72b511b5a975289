/*
 * Keeps an ordered list of TextValue2 items for an owning Frame, each linked to a SheetDefinition
 * through its source. Attach links an item and registers the definition's table, encoding,
 * metadata and sheet with the owner's format context and container. Remove2 reverses those four
 * registrations and clears the link. Add3, Add2 and Add4 all end in Attach, and name lookups read
 * each listed item's source, so they expect every listed item to be linked.
 */
using System.Collections.Generic;
using System.Linq;

sealed class NamedItemCollection4 : System.Collections.Generic.IEnumerable<TextValue2>, System.Collections.IEnumerable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Frame owner;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Collections.Generic.IList<TextValue2> items;

    internal NamedItemCollection4(Frame documentPackage, System.Collections.Generic.IList<TextValue2> list)
    {
        owner = documentPackage;
        items = list;
    }

    internal NamedItemCollection4(Frame documentPackage)
        : this(documentPackage, new System.Collections.Generic.List<TextValue2>())
    {
    }

    internal Frame GetOwner()
    {
        return owner;
    }

    internal System.Collections.Generic.IList<TextValue2> GetItems()
    {
        return items;
    }

    public int GetCount()
    {
        return GetItems().Count;
    }

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public TextValue2 this[int index]
	{
		get { return GetItems()[index]; }
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public TextValue2 this[string id]
	{
		// First throws InvalidOperationException when no item has the name; TryGetByName returns
		// false instead.
		get { return GetItems().First(s => s.GetSource().GetName() == id); }
	}

	internal void Attach(TextValue2 shape, SheetDefinition part)
    {
        // An item that already has a source is rejected, so it must be removed before it can be
        // attached again.
        if (shape.GetSource() != null)
            throw new System.ArgumentException();
        // Names compare ordinally with ==, so "Sheet" and "sheet" can both be present.
        if (ContainsName(part.GetName()))
            throw new System.ArgumentException("Shape collection already contains a shape with identifier '" + part.GetName() + "'.");

		shape.SetSource(part);

        Frame documentPackage = GetOwner();
        FormatContext documentModel = documentPackage.GetParent();

        documentModel.GetRowFormat().GetTables().Add(part.GetTable());
        documentModel.GetCellFormat().GetEncodings().Add(part.GetEncoding());
        documentModel.GetCellFormat().GetMetadataItems().Add(part.GetMetadata());
        documentPackage.GetSource().GetContainer().GetSheets().Add(part.GetSheet());

		GetItems().Add(shape);
    }

	public TextValue2 Add3(string name)
	{
		return Add2(name, EntryOptions.Procedural);
	}

	public TextValue2 Add2(string name, EntryOptions type)
	{
		TextValue2 result = new TextValue2();
		Add4(result, name, type);
		return result;
	}

	public void Add4(TextValue2 shape, string name, EntryOptions type)
	{
		Attach(shape, new SheetDefinition(name, null, type));
	}

	/// <summary>
	/// The loop iterates a ToList snapshot because Remove2 changes the list, which would break a
	/// live enumerator.
	/// </summary>
	public void Clear3()
    {
        // Each item is removed through Remove2, so its model registrations and link are cleared.
        foreach (TextValue2 shape in GetItems().ToList())
            Remove2(shape);

        GetItems().Clear();
    }

    public bool ContainsName(string id)
    {
        return GetItems().Any(s => s.GetSource().GetName() == id);
    }

    public System.Collections.Generic.IEnumerator<TextValue2> GetEnumerator()
    {
        return GetItems().GetEnumerator();
    }

    public void RemoveByName(string id)
    {
        // FirstOrDefault gives null for an unknown name and Remove2 returns on null, so removing a
        // missing name does nothing.
        Remove2(GetItems().FirstOrDefault(s => s.GetSource().GetName() == id));
    }

    public void Remove2(TextValue2 shapeBase)
    {
        if (shapeBase == null)
            return;

        // List removal comes first; the registrations removed next are found through the item's
        // source, not through the list.
        GetItems().Remove(shapeBase);

        SheetDefinition part = shapeBase.GetSource();

        Frame documentPackage = GetOwner();
        FormatContext documentModel = documentPackage.GetParent();

        documentModel.GetRowFormat().GetTables().Remove(part.GetTable());
        documentModel.GetCellFormat().GetEncodings().Remove(part.GetEncoding());
        documentModel.GetCellFormat().GetMetadataItems().Remove(part.GetMetadata());
        documentPackage.GetSource().GetContainer().GetSheets().Remove(part.GetSheet());

        // Clearing the source lets the item be attached again, because Attach rejects items that
        // still have one.
        shapeBase.SetSource(null);
    }

    /// <summary>
    /// An out-of-range index throws from the list indexer before anything is removed.
    /// </summary>
    public void RemoveAt2(int index)
    {
		// Removes the list entry together with its model registrations and the item's source.
		Remove2(GetItems()[index]);
    }

    public bool TryGetByName(string id, out TextValue2 shape)
    {
        foreach (TextValue2 item in GetItems())
        {
            if (item.GetSource().GetName() == id)
            {
                shape = item;
                return true;
            }
        }
        shape = null;
        return false;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
