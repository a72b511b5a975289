/*
 * MIME part that holds an optional label and an ordered list of child parts. The list is a private
 * collection that keeps each child's parent reference in step with membership. Parts get this node
 * as parent when inserted, set or passed to the constructor, and lose it when removed, replaced or
 * cleared.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

internal sealed class ParentNode : MimePart
{
    private string label;
    private readonly IList<MimePart> children;

    public ParentNode()
    {
        children = new ChildCollection(this);
    }

    public ParentNode(params MimePart[] items)
    {
        children = new ChildCollection(this, items);
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public IList<MimePart> GetChildren()
    {
        return children;
    }

    private sealed class ChildCollection : Collection<MimePart>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ParentNode owner;

        public ChildCollection(ParentNode owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The items are enumerated twice: once when they are copied into the list, and once when
        /// their parents are set.
        /// </summary>
        public ChildCollection(ParentNode owner, IEnumerable<MimePart> items)
            : base(items.ToList())
        {
            this.owner = owner;
            foreach (MimePart item in items)
            {
                item.SetParent(this.owner);
            }
        }

        protected override void SetItem(int index, MimePart item)
        {
            // The null check comes before the old child is detached, so a null argument leaves the
            // slot and its parent unchanged.
            Guard.ThrowIfNull(item, "item");
            base[index].SetParent(null);
            base.SetItem(index, item);
            item.SetParent(owner);
        }

        protected override void InsertItem(int index, MimePart item)
        {
            Guard.ThrowIfNull(item, "item");
            // The parent is set only after the base insert succeeds, so an index out of range
            // throws without changing the part.
            base.InsertItem(index, item);
            item.SetParent(owner);
        }

        protected override void RemoveItem(int index)
        {
            // The parent is cleared while the index still refers to the part being removed.
            base[index].SetParent(null);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // Each part is detached while base.Items still holds it, and only then is the list
            // emptied.
            foreach (MimePart item in base.Items)
            {
                item.SetParent(null);
            }
            base.ClearItems();
        }
    }
}
