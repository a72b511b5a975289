/*
 * Keeps a choice field's options as typed items over the Opt array. Each element is either a
 * string holding only the display text, or a two-element array holding the export value and then
 * the display text. Add and the inherited editing operations go through the overridden
 * InsertItem2, SetItem2 and RemoveItem. These change the array first and then notify the owner
 * field, so its selected indices and value follow. OnValidating2 rejects a second item with the
 * same display text.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents a collection of <see cref="PdfChoiceFieldItem"/>s.
    /// </summary>
    public sealed class PdfChoiceFieldItemCollection : PdfOptionalCollection<PdfChoiceFieldItem>
    {
        /// <summary>
        /// host is the binding that reads and writes the Opt entry of field.
        /// </summary>
        internal PdfChoiceFieldItemCollection(PdfChoiceField field, AnnotationHost host) : base(host, ItemElementSchema)
        {
            this.owner = field;
        }

        #region ItemOptions

        /// <summary>
        /// Each Opt element must be a string or an array.
        /// </summary>
        internal static readonly ArrayElementInfo ItemElementSchema = new ArrayElementInfo(PdfObjectType.String | PdfObjectType.Array, 453, PdfEntryRequirement.Required, null);

        private readonly PdfChoiceField owner;

        internal PdfChoiceField GetOwnerField() => owner;

        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="value">An user interface string value.</param>
        /// <exception cref="ArgumentException"><paramref name="value"/> is <see langword="null"/> or empty.</exception>
        /// <returns>Newly created item.</returns>
        public PdfChoiceFieldItem Add(string value)
        {
            // Empty text is rejected as well as null; the new item is appended with no export
            // value, so it is stored as a plain string.
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(StringHelper.Empty, nameof(value));

            var item = new PdfChoiceFieldItem(value, null);
            InsertItem2(GetCount(), item);

            return item;
        }

        /// <summary>
        /// Adds a new item to the collection.
        /// </summary>
        /// <param name="value">An user interface string value.</param>
        /// <param name="exportValue">An export string value.</param>
        /// <exception cref="ArgumentException"><paramref name="value"/> is <see langword="null"/> or empty.</exception>
        /// <exception cref="ArgumentException"><paramref name="exportValue"/> is <see langword="null"/> or empty.</exception>
        /// <returns>Newly created item.</returns>
        public PdfChoiceFieldItem Add(string value, string exportValue)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(StringHelper.Empty, nameof(value));

            // Both strings must be non-empty; the item is stored as an export/display pair.
            if (string.IsNullOrEmpty(exportValue))
                throw new ArgumentException(StringHelper.Empty, nameof(exportValue));

            var item = new PdfChoiceFieldItem(value, exportValue);
            InsertItem2(GetCount(), item);

            return item;
        }

        /// <summary>
        /// Gets the item of the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The item whose value is given value.</returns>
        [System.Runtime.CompilerServices.IndexerName("IndexedItem")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfChoiceFieldItem? this[string value]
        {
            // Linear search by display text, returning the first match or null; OnValidating2 uses
            // it to check uniqueness.
            get
            {
                foreach (var i in this)
                {
                    if (i.Value == value)
                        return i;
                }

                return null;
            }
        }

        private protected override PdfChoiceFieldItem ParseItem(PdfBasicObject obj)
        {
            switch (obj)
            {
                // A plain string becomes an item with display text only and a null export value.
                case PdfString stringObj:
                    return new PdfChoiceFieldItem(stringObj.ToString(), null);
                case PdfArray arrayObj:
                    // For an array element, index 0 is the export value and index 1 the display
                    // text, matching the order SerializeItem writes.
                    return new PdfChoiceFieldItem(((PdfString)arrayObj[1]).ToString(), ((PdfString)arrayObj[0]).ToString());
            }

            // Any other element type cannot be turned into an item.
            throw new InvalidOperationException(StringHelper.Empty);
        }

        private protected override PdfBasicObject SerializeItem(PdfChoiceFieldItem item)
        {
            // A null or empty export value is written as a single string, so the item reads back
            // with a null ExportValue.
            if (string.IsNullOrEmpty(item.ExportValue))
                return PdfString.Create(item.Value);
            else
                return PdfArray.Create(PdfString.Create(item.ExportValue), PdfString.Create(item.Value));
        }

        private protected override void SetItem2(int index, PdfChoiceFieldItem item)
        {
            // After the replacement, the owner is told which index changed, so it can rebuild its
            // value if that index was selected.
            base.SetItem2(index, item);
            GetOwnerField().OnItemRemoving(index);
        }

        private protected override void InsertItem2(int index, PdfChoiceFieldItem item)
        {
            // The owner shifts its selected indices only after the array already holds the new
            // element.
            base.InsertItem2(index, item);
            GetOwnerField().OnItemInserted(index);
        }

        private protected override void RemoveItem(int index)
        {
            // The owner drops or shifts its selected indices only after the element is gone from
            // the array.
            base.RemoveItem(index);
            GetOwnerField().OnItemRemoved(index);
        }

        private protected override int IndexOfItem2(PdfChoiceFieldItem item)
        {
            // Compares with the item's Equals, returning the first matching position or -1.
            int count = Count;

            for (int i = 0; i < count; i++)
            {
                if (item.Equals(this[i]))
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Display text must be unique, but a replacement may keep the text it already had. With
        /// items A and B: setting index 0 to A passes, setting index 0 to B throws, and adding A
        /// throws.
        /// </summary>
        private protected override void OnValidating2(int index, PdfChoiceFieldItem item, bool isSet)
        {
            if (this[item.Value] != null)
            {
                if (isSet == false || this[index].Value != item.Value)
                    throw new InvalidOperationException("Value must be unique.");
            }
        }

        #endregion
    }
}
