namespace GemBox.Pdf.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using GemBox.Pdf.Annotations;
    using GemBox.Pdf.Objects;

    /// <summary>
    /// Represents the list box field of the PDF document interactive form.
    /// </summary>
    public sealed class PdfListBoxField : PdfChoiceField
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryKey TopIndexDescriptor = new PdfDictionaryKey(ResourceStrings.GetString(-1689298215), PdfKeyType.Integer, 453, PdfVersion.PDF_1_0, PdfKeyAccess.None, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SelectedIndexCollection? selectedIndicesCollection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SelectedItemCollection? selectedItemsCollection;

        /// <summary>
        /// Registers a factory so dictionaries recognized as list box fields are wrapped in this
        /// type.
        /// </summary>
        static PdfListBoxField()
        {
            PdfBasicCollection.RegisterProducer((PdfFieldFactory)PdfFactoryHelper.CreateFactory<PdfListBoxField>(dictionary => new PdfListBoxField(dictionary)));
        }

        internal PdfListBoxField(PdfDictionary dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Creates a field over a new empty dictionary with a widget sized to the given rectangle.
        /// </summary>
        internal static PdfListBoxField CreateWithBounds(PdfRectangle rect)
        {
            var field = new PdfListBoxField(PdfDictionary.Create());

            field.InitializePredefinedWidget(rect);

            return field;
        }

        /// <inheritdoc/>
        public override PdfFieldType FieldType => PdfFieldType.ListBox;

        [SpecialName]
        private protected override object? GetRawValue()
        {
            return Value;
        }

        [SpecialName]
        private protected override void SetRawValue(object? value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        /// <remarks>
        /// Value can be a <see langword="null"/>, a <see cref="string"/>, an <see cref="Array">array of</see> <see cref="string"/>s.
        /// </remarks>
        public object? Value
        {
            get
            {
                // The stored value is either a single text or an array whose elements are all
                // assumed to be texts. Any other stored type reads back as null.
                switch (base.GetRawValue())
                {
                    case PdfString pdfValue:
                        return pdfValue.ToString();
                    case PdfArray pdfValue:
                        return pdfValue.Select(o => ((PdfString)o).ToString()).ToArray();
                    default:
                        return null;
                }
            }

            set
            {
                AssignValue(value);
                OnValueChanged();
            }
        }

        [SpecialName]
        internal override string GetItemsText()
        {
            var text = StringBuilderPool.Acquire(16);

            foreach (PdfChoiceFieldItem item in Items)
                text.Append(item.Value).Append('\r');

            // Drops the trailing separator. With three items A, B and C this yields "A\rB\rC", and
            // with no items it yields an empty string.
            if (text.Length > 0)
                text.Length--;

            return StringBuilderPool.ToStringAndRelease(text);
        }

        /// <summary>
        /// Setting the items text is ignored for list boxes.
        /// </summary>
        [SpecialName]
        internal override void SetItemsText(string value) { }

        /// <summary>
        /// Gets or sets a value indicating whether a field in the list box can allow multiple option items to be selected simultaneously.
        /// </summary>
        public bool MultipleSelection
        {
            get => FieldFlagHelper.HasFlag(GetFieldFlags(), PdfChoiceFieldFlags.MultiSelect);
            set
            {
                if (MultipleSelection != value)
                {
                    // When switching to single selection with several items selected, only the
                    // first selected index is kept and the stored value is rebuilt from it, so the
                    // value never holds an array while the flag says single selection.
                    if (MultipleSelection == true && value == false && GetSelectedCount() > 1)
                    {
                        int savedIndex = GetSelectedIndex(0);

                        DeselectAllIndices();
                        ReselectOneIndex(savedIndex);

                        SyncValueFromSelection();
                    }

                    SetFieldFlags(FieldFlagHelper.SetFlag(GetFieldFlags(), PdfChoiceFieldFlags.MultiSelect, value));

                    Appearance.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the collection of zero-based field item indices, which are currently selected in the list box.
        /// The collection is empty if none of the field items are selected.
        /// </summary>
        public ICollection<int> SelectedIndices => this.selectedIndicesCollection ?? (this.selectedIndicesCollection = new SelectedIndexCollection(Items));

        /// <summary>
        /// Gets the collection of field items, which are currently selected in the list box.
        /// The collection is empty if none of the field items are selected.
        /// </summary>
        public ICollection<PdfChoiceFieldItem> SelectedItems => this.selectedItemsCollection ?? (this.selectedItemsCollection = new SelectedItemCollection(Items));

        /// <summary>
        /// Gets or sets the zero-based field item index, which determines the first visible field item in the list box.
        /// </summary>
        /// <remarks>
        /// This property should not be set if the items are not yet properly defined.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">Value is not within the interval from zero to the highest index of the available items.</exception>
        public int TopIndex
        {
            // An absent entry means the list starts at the first item.
            get => ((PdfInteger?)GetInheritableFieldAttribute(TopIndexDescriptor))?.Value ?? 0;
            set
            {
                bool changed = TopIndex != value;

                PdfDictionary dictionary = GetDictionary();
                PdfDictionaryKey descriptor = TopIndexDescriptor;

                // Validation runs after the old value is read but before anything is written, so
                // an out-of-range value leaves the dictionary unchanged. With no items, every
                // value is rejected.
                if (value < 0 || value >= Items.Count)
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1689298224), RangeMessageFormatter.Format(0, Items.Count - 1));

                // The value is written even when it equals the current one, but the appearance is
                // invalidated only on a real change.
                dictionary.SetNonNull(descriptor, PdfInteger.Create(value));

                if (changed)
                    Appearance.Invalidate();
            }
        }

        /// <summary>
        /// Selecting goes through ReselectOneIndex and deselecting removes only that index. The
        /// appearance selection is refreshed afterwards either way.
        /// </summary>
        private protected override void SetItemSelected(int index, bool isSelected)
        {
            if (isSelected)
            {
                ReselectOneIndex(index);
            }
            else
            {
                DeselectOneIndex(index);
            }

            Appearance.UpdateSelection();
        }

        private protected override void ClearSelection()
        {
            DeselectAllIndices();

            Appearance.UpdateSelection();
        }

        /// <summary>
        /// Keeps the stored value shaped by the selection count. Zero selected stores no value, one
        /// stores a single text, and two or more store an array of texts in selection order.
        /// </summary>
        private protected override void SyncValueFromSelection()
        {
            int count = GetSelectedCount();

            switch (count)
            {
                case 0:
                    AssignValue(null);
                    return;
                case 1:
                    AssignValue(GetItemValue(GetSelectedIndex(0)));
                    return;
                default:
                    var values = new string[count];
                    for (int i = 0; i < count; i++)
                        values[i] = GetItemValue(GetSelectedIndex(i));
                    AssignValue(values);
                    return;
            }
        }

        /// <summary>
        /// Writes the value without raising the change notification, so selection sync and the
        /// property setter can share it. Anything other than a text or a text array is stored as no
        /// value rather than rejected.
        /// </summary>
        internal void AssignValue(object? newValue)
        {
            switch (newValue)
            {
                case string value:
                    base.SetRawValue(PdfString.Create(value));
                    break;
                case string[] values:
                    base.SetRawValue(PdfArray.Create(values.Select(v => PdfString.Create(v))));
                    break;
                case null:
                    base.SetRawValue(null);
                    break;
                default:
                    base.SetRawValue(null);
                    break;
            }
        }

        internal override PdfAnnotation CreateAnnotation(PdfRectangle rect)
        {
            return CreateWithBounds(rect);
        }
    }
}
