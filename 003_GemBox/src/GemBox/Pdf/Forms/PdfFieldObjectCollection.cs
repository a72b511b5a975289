/*
 * Holds the child field objects, groups and terminal fields, of a group or form, backed by an
 * array of indirect dictionaries. ConvertItem turns each dictionary into a wrapper, reusing an
 * attached one or creating a field for widget annotations and a group otherwise. Membership is
 * tracked through each item's ParentCollection: adding needs a detached item, attaching sets the
 * link, and detaching clears it after terminal fields take their inherited values. Clearing an
 * owner's collection removes an emptied group from its own parent, or drops the form's dictionary
 * at top level.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfFieldObjectCollection : PdfOptionalCollection<IPdfFieldObject>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(PdfValueTypes.Dictionary, 440, PdfValueOptions.Required | PdfValueOptions.Indirect);

        /// <summary>
        /// Splits dotted full names into partial names in GetOrCreateFieldGroup.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal const char FieldNameSeparatorChar = '.';

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPdfFieldGroupOrInteractiveForm parentFieldOrForm;

        internal PdfFieldObjectCollection(IPdfFieldGroupOrInteractiveForm parentFieldOrForm, IPdfArrayProvider arrayProvider)
            : base(arrayProvider, ItemInfo)
        {
            this.parentFieldOrForm = parentFieldOrForm;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfFieldGroup ParentField => this.parentFieldOrForm.Parent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfInteractiveForm Form => this.parentFieldOrForm.Form ?? this.ParentField?.ParentCollection?.Form;

        public IPdfFieldObject this[string partialName]
        {
            get
            {
                // Linear search returning the first match, or null if none; a null name matches
                // unnamed items.
                foreach (IPdfFieldObject item in this)
                {
                    if (item.PartialName == partialName)
                        return item;
                }

                return null;
            }
        }

        private protected override IPdfFieldObject ConvertItem(PdfBasicObject value)
        {
            // Entries that are not dictionaries become null items.
            if (!(value is PdfDictionary dictionary))
                return null;

            if (dictionary.AttachedObject != null)
                return (IPdfFieldObject) dictionary.AttachedObject;

            // Widget annotation dictionaries become terminal fields; every other dictionary
            // becomes a group.
            IPdfFieldObject fieldObjectItem = PdfAnnotation.GetAnnotationType(dictionary)
                != PdfAnnotationType.Widget
                ? (IPdfFieldObject) dictionary.GetOrCreateAttachedObject<PdfFieldGroup>()
                : PdfField.CreateField(dictionary);

            return fieldObjectItem;
        }

        private protected override PdfBasicObject ConvertBackItem(IPdfFieldObject item)
        {
            return item.Dictionary;
        }

        private protected override bool RemoveElementItem(IPdfFieldObject item)
        {
            // Removes only items that claim this collection, so a null item or one from another
            // collection returns false.
            if (item?.ParentCollection != this)
                return false;

            return base.RemoveElementItem(item);
        }

        private protected override int IndexOfItem(IPdfFieldObject item)
        {
            // In a group's collection, an item owned elsewhere returns -1 without a scan; the
            // form's collection always scans.
            if (this.ParentField != null && item?.ParentCollection != this)
                return -1;

            return base.IndexOfItem(item);
        }

        private protected override bool ContainsItem(IPdfFieldObject item)
        {
            // The shortcut is skipped for the form's collection: a top-level group's
            // ParentCollection itself calls Contains here, so using it would recurse.
            if (this.ParentField != null && item?.ParentCollection == this)
                return true;

            return base.ContainsItem(item);
        }

        private protected override void VerifyItem(int index, IPdfFieldObject item, bool replace)
        {
            // An item must be detached from its current collection before it can be added or
            // placed here.
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            if (item.ParentCollection != null)
                throw new InvalidOperationException(Messages.PdfObjectAlreadyContained("IPdfFieldObject", nameof(PdfFieldObjectCollection)));
        }

        private protected override void AttachItem(IPdfFieldObject item)
        {
            item.ParentCollection = this;
        }

        private protected override void DetachItem(IPdfFieldObject item)
        {
            // Runs while the parent link still exists, so the field can take over inherited values
            // before losing access to them.
            if (item.IsTerminal)
            {
                ((PdfField) item).SetInheritedValues();
            }

            item.ParentCollection = null;
        }

        private protected override void OnItemsCleared()
        {
            // An emptied group is removed from its parent collection; at top level, the form's
            // dictionary is set to null instead.
            if (this.parentFieldOrForm.Parent != null)
            {
                this.parentFieldOrForm.Parent.ParentCollection?.Remove(this.parentFieldOrForm.Parent);
            }
            else
            {
                if (this.parentFieldOrForm.Form != null)
                    this.parentFieldOrForm.Form.DictionaryProvider.Dictionary = null;
            }
        }
    }
}
