/*
 * Presents a Pages node's Kids array as a list of page-tree nodes, and keeps parent links, leaf
 * counts and the document's form fields in step with every change. Inserting or replacing attaches
 * a node: it sets Parent, gives a page its required values and registers the page's field
 * annotations. Removing or replacing detaches a node: it unregisters the fields, freezes the
 * inherited values and clears Parent. InsertClone copies a node, possibly from another document,
 * into the list.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed partial class PdfPageObjectCollection : PdfCollection<PdfPageObject>
    {
        /// <summary>
        /// Each kid must be an indirect dictionary.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfArrayItemInfo ItemInfo = new(PdfValueTypes.Dictionary, 84,
            PdfValueOptions.Required | PdfValueOptions.Indirect);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfPages parent;

        /// <summary>
        /// Source and Items are the parent's Kids array; the collection has no dictionary of its
        /// own.
        /// </summary>
        internal override PdfBasicCollection Source => parent.KidsEntry;

        internal override PdfArray Items => parent.KidsEntry;

        internal override PdfDictionary Dictionary => null;

        /// <summary>
        /// Attaches itself to the Kids array so that array resolves back to this collection.
        /// </summary>
        internal PdfPageObjectCollection(PdfPages parent) : base(ItemInfo)
        {
            this.parent = parent;
            parent.KidsEntry.AttachedObject = this;
        }
    }

    internal sealed partial class PdfPageObjectCollection
    {
        public PdfPage AddPage() => InsertPage(Count);

        /// <summary>
        /// Valid indices run from 0 to Count inclusive; Count appends.
        /// </summary>
        public PdfPage InsertPage(int index)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange((int?)0, Count));

            var page = PdfPage.Create();
            InsertItem(index, page);
            return page;
        }

        public PdfPages AddPages() => InsertPages(Count);

        public PdfPages InsertPages(int index)
        {
            if (index < 0 || index > Count)
                throw new ArgumentOutOfRangeException(nameof(index), index, GemBox.Messages.ArgumentOutOfRange((int?)0, Count));

            var page = PdfPages.Create();
            InsertItem(index, page);
            return page;
        }

        public PdfPageObject AddClone(PdfPageObject source) => InsertClone(Count, source);

        /// <summary>
        /// BeginCloneIfNeeded runs before anything is cloned. CloneMembers runs after InsertItem,
        /// so the clone already has its Parent, and its values are compared against what it
        /// inherits in its new place.
        /// </summary>
        public PdfPageObject InsertClone(int index, PdfPageObject source)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));

            var sourceDoc = source.Document;
            var targetDoc = parent.Document;
            if (sourceDoc is null)
                throw new InvalidOperationException(Messages.NoAssociatedPdfDocument("input page object"));

            if (targetDoc is null)
                throw new InvalidOperationException(Messages.NoAssociatedPdfDocument("this " + nameof(PdfPageObjectCollection)));

            targetDoc.BeginCloneIfNeeded(sourceDoc);
            var clone = source.CreateClone();

            // If the clone context holds a still-empty clone of the source page's indirect parent,
            // it is pointed at the new dictionary, so references to the source page resolve to the
            // clone.
            if (source.Type == PdfObjectType.Page)
            {
                var clonedIndirect = targetDoc.cloneContext?.GetClone(source.Dictionary.IndirectParent);
                if (clonedIndirect is not null && clonedIndirect.IsNull())
                    clonedIndirect.Value = clone.Dictionary;
            }

            InsertItem(index, clone);
            clone.CloneMembers(source);
            return clone;
        }

        private protected override PdfPageObject ConvertItem(PdfBasicObject value)
        {
            return PdfPageObject.FromDictionary((PdfDictionary)value);
        }

        private protected override PdfBasicObject ConvertBackItem(PdfPageObject item)
        {
            return item?.Dictionary;
        }

        /// <summary>
        /// A node that already has a Parent is rejected, so one node cannot sit in two places of
        /// the tree.
        /// </summary>
        private protected override void InsertItem(int index, PdfPageObject item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));
            if (item.Parent is not null)
                throw new ArgumentException(Messages.PdfObjectAlreadyContained("PdfPage", nameof(PdfPages)), nameof(item));

            base.InsertItem(index, item);
            AttachItem(item);
            parent.IncrementCount(item.LeafCount);
        }

        /// <summary>
        /// Leaf counts are netted, e.g. replacing a node with 3 leaves by a single page passes -2
        /// to IncrementCount.
        /// </summary>
        private protected override void SetItem(int index, PdfPageObject item)
        {
            if (item is null)
                throw new ArgumentNullException(nameof(item));
            if (item.Parent is not null)
                throw new ArgumentException(Messages.PdfObjectAlreadyContained("PdfPage", nameof(PdfPages)), nameof(item));

            var oldItem = this[index];
            var countDelta = -oldItem.LeafCount;

            DetachItem(oldItem);
            base.SetItem(index, item);
            AttachItem(item);

            countDelta += item.LeafCount;
            parent.IncrementCount(countDelta);
        }

        private protected override void RemoveItem(int index)
        {
            var oldItem = this[index];
            var countDelta = -oldItem.LeafCount;

            DetachItem(oldItem);
            base.RemoveItem(index);
            parent.IncrementCount(countDelta);
        }

        /// <summary>
        /// Membership is decided by the Parent link alone, without scanning the array.
        /// </summary>
        private protected override bool ContainsItem(PdfPageObject item)
        {
            return item is not null && ReferenceEquals(item.Parent, parent);
        }

        /// <summary>
        /// Nodes with another parent return -1 without a search.
        /// </summary>
        private protected override int IndexOfItem(PdfPageObject item)
        {
            if (item is null || !ReferenceEquals(item.Parent, parent))
                return -1;

            return base.IndexOfItem(item);
        }


        /// <summary>
        /// For a page, required values are set once Parent is linked, so inherited resources and
        /// MediaBox are taken into account.
        /// </summary>
        private void AttachItem(PdfPageObject item)
        {
            item.SetParent(parent);

            if (item is PdfPage page)
            {
                item.SetRequiredValues();

                var form = page.Document.Form;
                var formFields = form.Fields;

                foreach (var annotation in page.Annotations)
                {
                    if (annotation is PdfField field)
                        formFields.AddField(field, field.Name);
                }
            }
        }

        /// <summary>
        /// Fields are removed and inherited values copied while Parent is still set; clearing it
        /// first would cut the chain those steps read.
        /// </summary>
        private void DetachItem(PdfPageObject item)
        {
            if (item is PdfPage page)
            {
                var form = page.Document.Form;
                var formFields = form.Fields;

                foreach (var annotation in page.Annotations)
                {
                    // Only fields that still belong to a collection are removed.
                    if (annotation is PdfField field && field.ParentCollection is not null)
                        formFields.RemoveField(field);
                }
            }

            item.SetInheritedValues();
            item.SetParent(null);
        }
    }
}
