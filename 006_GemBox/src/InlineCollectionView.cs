/*
 * Presents a list of Elements as a flat IList<Inline>, with the flat sequence coming from
 * ElementExtensions.GetInlines. Reads, Count and index lookups re-enumerate that sequence on every
 * call, so each costs time in proportion to its length. Writes are routed to where an inline
 * actually lives: into the parent collection that holds it, into the last Paragraph when
 * appending, or into the element list itself.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Document;

internal sealed class InlineCollectionView : IList<Inline>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IList<Element> elements;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool detachInlines;

    public InlineCollectionView(IList<Element> elements, bool detachInlines)
    {
        this.elements = elements;
        this.detachInlines = detachInlines;
    }

    #region IEnumerable members

    public IEnumerator<Inline> GetEnumerator()
    {
        return this.GetLogicalInlines().GetEnumerator();
    }

    private IEnumerable<Inline> GetLogicalInlines()
    {
        return ElementExtensions.GetInlines(this.elements);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    #endregion

    #region ICollection members

    public void Add(Inline item)
    {
        this.Insert(this.Count, item);
    }

    public void Clear()
    {
        // Clears the underlying element list, so paragraphs that hold inlines are removed too.
        this.elements.Clear();
    }

    public bool Contains(Inline item)
    {
        return this.GetLogicalInlines().Contains(item);
    }

    public void CopyTo(Inline[] array, int arrayIndex)
    {
        foreach (var inline in this.GetLogicalInlines())
            array[arrayIndex++] = inline;
    }

    public bool Remove(Inline item)
    {
        // If it belongs to a parent collection, we need to delegate `Remove` to that collection.
        if (ElementExtensions.GetParentCollection(item) != null)
            return ElementExtensions.RemoveFromParent(item);

        // Otherwise, it must be a regular Element.
        return this.elements.Remove(item);
    }

    public int Count
    {
        get { return this.GetLogicalInlines().Count(); }
    }

    public bool IsReadOnly
    {
        get { return false; }
    }

    #endregion

    #region IList members

    public int IndexOf(Inline item)
    {
        return SequenceHelpers.IndexOf(this.GetLogicalInlines(), item);
    }

    public void Insert(int index, Inline item)
    {
        // With detachInlines set, an item still attached to a parent collection is detached first.
        if (this.detachInlines && ElementExtensions.GetParentCollection(item) != null)
            ElementExtensions.SetParentCollection(item, null);

        // When appending, the item joins the Inlines of the last element if that element is a
        // Paragraph; otherwise it becomes a new element.
        if (index >= this.Count)
        {
            if (this.elements.Count > 0)
            {
                var lastParagraph = this.elements[this.elements.Count - 1] as Paragraph;
                if (lastParagraph != null)
                {
                    if (ElementExtensions.GetParentCollection(item) != null)
                        ElementExtensions.SetParentCollection(item, null);

                    lastParagraph.Inlines.Add(item);
                    return;
                }
            }

            this.elements.Add(item);
            return;
        }

        // Otherwise the item goes just before the inline now at index: inside that inline's parent
        // collection if it has one, or else directly in the element list.
        var inlineAtIndex = this[index];
        if (ElementExtensions.GetParentCollection(inlineAtIndex) != null)
        {
            if (ElementExtensions.GetParentCollection(item) != null)
                ElementExtensions.SetParentCollection(item, null);

            var targetIndex = ElementExtensions.GetParentCollection(inlineAtIndex).IndexOf(inlineAtIndex);
            ElementExtensions.GetParentCollection(inlineAtIndex).InsertInternal(targetIndex, item);
            return;
        }

        this.elements.Insert(this.elements.IndexOf(inlineAtIndex), item);
    }

    public void RemoveAt(int index)
    {
        // Looks the inline up by position, then removes it by identity through Remove.
        var item = this[index];
        this.Remove(item);
    }

    public Inline this[int index]
    {
        // An index beyond the end makes First throw InvalidOperationException.
        get { return this.GetLogicalInlines().Skip(index).First(); }
        set
        {
            // Insert comes before remove: the old inline shifts to index + 1, so removing it
            // afterwards leaves the new one at index.
            var created = this[index];
            this.Insert(index, value);
            this.Remove(created);
        }
    }

    #endregion
}
