using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

/// <summary>Represents the collection of <see cref="ArchiveEntry"/>.</summary>
internal sealed class DrawingTarget : KeyedCollection<string, ArchiveEntry>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly SourceNode owner;

    /// <summary>Initializes a new instance of the <see cref="DrawingTarget"/> class.</summary>
    /// <param name="drawingContainer">The drawing container.</param>
    internal DrawingTarget(SourceNode drawingContainer)
        : base(drawingContainer.bdzc().dabv() ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase, 10)
    {
        owner = drawingContainer;
    }

    #region [Public] Indexer: Item

    /// <summary>Gets the <see cref="ArchiveEntry"/> that has the specified name.</summary>
    /// <value><inheritdoc cref="ArchiveEntry" path="/summary"/></value>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ArchiveEntry this[string name]
    {
        // A null or unknown name returns null instead of throwing.
        get => name != null && TryGetItem(name, out var slicer) ? slicer : null;
    }

    #endregion

    #region [Public] Methods: Add

    public ArchiveEntry Add(string name, ContentWriter sheet)
    {
        return Add((string)null, name, sheet);
    }

    /// <summary>Gets (or adds if not already present) a <see cref="ArchiveEntry"/> with the specified values.</summary>
    /// <returns><inheritdoc cref="ArchiveEntry" path="/summary"/></returns>
    public ArchiveEntry Add(string? newName, string name, ContentWriter sheet)
    {
        string cacheName = ekh.avrn(owner.GetLabel(), sheet.GetLabel());

        return Add(newName, name, cacheName, false);
    }

    public ArchiveEntry Add(string name, string? cacheName)
    {
        return Add((string)null, name, cacheName, true);
    }

    /// <summary>Gets (or adds if not already present) a <see cref="ArchiveEntry"/> with the specified values.</summary>
    /// <returns><inheritdoc cref="ArchiveEntry" path="/summary"/></returns>
    public ArchiveEntry Add(string? newName, string name, string? cacheName)
    {
        return Add(newName, name, cacheName, true);
    }

    /// <summary>Gets (or adds if not already present) a <see cref="ArchiveEntry"/> with the specified values.</summary>
    /// <returns><inheritdoc cref="ArchiveEntry" path="/summary"/></returns>
    public ArchiveEntry Add(string? newName, string name, string? cacheName, bool isTabular)
    {
        owner.bdzc();

        // Entries are matched by formatted address, not by key. When the address matches, the
        // existing entry is returned and newName is ignored.
        var slicer = Items.FirstOrDefault(x => x.BuildAddress() == ArchiveEntry.FormatAddress(owner.GetLabel(), name, cacheName, isTabular));

        if (slicer == null)
        {
            // Auto names start at Count + 1 and skip aliases already taken.
            slicer = new ArchiveEntry(owner, newName ?? GenerateUniqueKey(Count + 1), name, cacheName, isTabular);
            AddItem(slicer);
        }

        return slicer;
    }

    /// <summary>Gets the collection of <see cref="ArchiveEntry"/>s that has the specified title.</summary>
    /// <returns><inheritdoc cref="ArchiveEntry" path="/summary"/></returns>
    public IEnumerable<ArchiveEntry> FilterByTitle(string title)
    {
        return this.Where(x => x.GetTarget() == title);
    }

    /// <summary>Gets the first <see cref="ArchiveEntry"/> that has the specified title.</summary>
    /// <returns><inheritdoc cref="ArchiveEntry" path="/summary"/></returns>
    public ArchiveEntry FindByTitle(string title)
    {
        return this.FirstOrDefault(x => x.GetTarget() == title);
    }

    /// <summary>Gets the single <see cref="ArchiveEntry"/> that has the specified title.</summary>
    /// <returns><inheritdoc cref="ArchiveEntry" path="/summary"/></returns>
    public ArchiveEntry GetSingleByTitle(string title)
    {
        return this.SingleOrDefault(x => x.GetTarget() == title);
    }

    /// <summary>Removes all <see cref="ArchiveEntry"/> that has the specified title.</summary>
    public void RemoveByTitle(string title)
    {
        // ToList takes a snapshot so Remove does not disturb the enumeration.
        foreach (var item in this.Where(x => x.GetTarget() == title).ToList())
            Remove(item.GetAlias());
    }

    #endregion

    #region [Public] Method: GenerateUniqueKey

    /// <summary>Gets the next available auto name, starting from the specified index.</summary>
    /// <returns>A name that no item of the collection has.</returns>
    public string GenerateUniqueKey(int index)
    {
        string name = StringTable.GetLabel(-535460750) + index.ToString();

        // Uses the collection's comparer, so the name is unique under the same case rules as the
        // keys.
        while (this.Any(x => Comparer.Equals(x.GetAlias(), name)))
            name = StringTable.GetLabel(-535460750) + ++index;

        return name;
    }

    #endregion

    #region [Protected] Method: GetKeyForItem

    /// <summary>Gets the key based on the specified item.</summary>
    /// <returns>The key for the specified item.</returns>
    protected override string GetKeyForItem(ArchiveEntry item)
    {
        return item.GetAlias();
    }

    #endregion

    #region [Internal] Methods: AddItem, TryGetItem

    internal void AddItem(ArchiveEntry item)
    {
        // InsertItem keeps the key lookup in sync and throws ArgumentException on a duplicate
        // alias.
        InsertItem(Count, item);
    }

    public bool TryGetItem(string name, out ArchiveEntry output)
    {
        // The dictionary stays null until the item count passes the creation threshold. Until
        // then, a linear scan with the same comparer gives the same answer.
        if (Dictionary != null)
        {
            return Dictionary.TryGetValue(name, out output);
        }
        else
        {
            foreach (var item in Items)
                if (Comparer.Equals(GetKeyForItem(item), name))
                {
                    output = item;
                    return true;
                }

            output = null;
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Only a root with the expected name and namespace is read, and other children are skipped.
    /// The flag is true only when its attribute equals the label exactly.
    /// </summary>
    internal void ReadItems(XmlNodeCursor sourceNode)
    {
        if (sourceNode.GetAttributes().bolv() == StringTable.GetLabel(-535463930) && (string)sourceNode.GetAttributes() == StringTable.GetLabel(-535463725))
            using (var children = sourceNode.CreateEnumerator())
                while (children.MoveNext())
                {
                    var child = children.Current;

                    if (child.GetAttributes().bolv() == StringTable.GetLabel(-535463930) && (string)child.GetAttributes() == StringTable.GetLabel(-535461616))
                    {
                        // A duplicate alias in the input throws from AddItem.
                        AddItem(new ArchiveEntry(
                            owner, child[StringTable.GetLabel(-535780343)], child[StringTable.GetLabel(-535777999)], child[StringTable.GetLabel(-535779394)], child[StringTable.GetLabel(-535461629)] == StringTable.GetLabel(-535461450)));
                    }
                }
    }

    internal void Save(System.IO.Stream outputStream)
    {
        using (var xmlWriter = ChartWriter.bvmo(outputStream, null))
            WriteItems(xmlWriter);
    }

    internal void WriteItems(ChartWriter xmlWriter)
    {
        xmlWriter.bvmr(StringTable.GetLabel(-535460841), StringTable.GetLabel(-535811027), true);

        using (xmlWriter.bvms(StringTable.GetLabel(-535463725), StringTable.GetLabel(-535463930)))
            foreach (var slicerI in this)
            {
                using (xmlWriter.bvms(StringTable.GetLabel(-535461616)))
                {
                    xmlWriter.bvmv(StringTable.GetLabel(-535780343), slicerI.GetAlias());
                    xmlWriter.bvmv(StringTable.GetLabel(-535777999), slicerI.GetTarget());
                    xmlWriter.bvmv(StringTable.GetLabel(-535779394), slicerI.GetQualifier());
                    // Written only when true. Reading treats a missing attribute as false, so the
                    // flag survives a round trip.
                    if (slicerI.IsRelative())
                        xmlWriter.bvmv(StringTable.GetLabel(-535461629), StringTable.GetLabel(-535461450));
                }
            }
    }
}
