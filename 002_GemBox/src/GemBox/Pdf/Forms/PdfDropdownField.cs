/*
 * Models a combo-box choice field that holds one string value and at most one selected index.
 * Setting Value writes the string and then reselects the matching item. Selection changes made
 * through the base class return through ApplySelection and SyncValueFromSelection, which write the
 * selected item's export value. With AllowCustomText on, the value may be text that matches no
 * item.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents a dropdown field - a combo box.
    /// </summary>
    public sealed class PdfDropdownField : PdfChoiceField
    {
        static PdfDropdownField()
        {
            // Registers a factory so dictionaries can be wrapped as this field type.
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfDropdownField>(dictionary => new PdfDropdownField(dictionary)));
        }

        internal PdfDropdownField(PdfDictionary dictionary) : base(dictionary) { }

        /// <summary>
        /// Builds a field on a new dictionary; InitializeWidget marks it as a choice field and then
        /// sets the combo flag.
        /// </summary>
        internal static PdfDropdownField CreateDropdown(PdfRectangle rect)
        {
            var field = new PdfDropdownField(PdfDictionary.Create());
            field.InitializeWidget(rect);

            return field;
        }

        private protected override void InitializeWidget(PdfRectangle rect)
        {
            base.InitializeWidget(rect);
            SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Combo, true));
        }

        #region Properties

        /// <inheritdoc/>
        public override PdfFieldType FieldType => PdfFieldType.Dropdown;

        private protected override object? GetValueBoxed() => Value;

        private protected override void SetValueBoxed(object? value) => Value = (string?)value;

        /// <summary>
        /// Gets or sets the <see cref="string"/> value of this field.
        /// </summary>
        public string? Value
        {
            // Reads the stored value object as a PDF string; a missing value gives null.
            get => ((PdfString)base.ValueObject)?.ToString();
            // Writes first, then derives the selection, so a value matching no export value is
            // kept as text while nothing is selected.
            set
            {
                SetValueString(value);
                SyncSelectionFromValue();
            }
        }

        #region Required

        /// <summary>
        /// Gets or sets a value that indicates whether the field's value is required.
        /// </summary>
        public bool Required
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Required);
            set => SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Required, value));
        }

        #endregion

        #region Dropdown value

        internal override string? GetExportValue()
        {
            // Returns the display text of the first selected item. With nothing selected, the raw
            // Value is returned only when custom text is allowed; otherwise the result is null.
            var item = SelectedItem;
            var text = item?.Value;

            if (text == null)
            {
                if (AllowCustomText == false)
                    return null;

                text = Value;
            }

            return text;
        }

        internal override void SetExportValue(string value) { /* Do nothing. Use Value setter. */ }

        #endregion

        #region AllowCustomText

        /// <summary>
        /// Gets or sets a value that indicates whether custom text is permitted in the field.
        /// </summary>
        public bool AllowCustomText
        {
            get => EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.Edit);
            set
            {
                if (AllowCustomText != value)
                {
                    // When custom text is turned off, a value that selects no item is cleared
                    // before the flag changes, since such a value only fits a field that allows
                    // custom text.
                    if (AllowCustomText && SelectedIndicesArray == null && Value != null)
                        Value = null;

                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.Edit, value));
                }
            }
        }

        #endregion

        #region CheckSpelling

        /// <summary>
        /// Gets or sets a value that indicates whether to let the application perform spell-check.
        /// </summary>
        public bool CheckSpelling
        {
            // Stored as the inverse flag, so true means DoNotSpellCheck is clear.
            get => !EnumFlags.HasFlag(GetFieldFlags(), FieldFlag.DoNotSpellCheck);
            set
            {
                if (CheckSpelling != value)
                    SetFieldFlags(EnumFlags.SetFlag(GetFieldFlags(), FieldFlag.DoNotSpellCheck, !value));
            }
        }

        #endregion

        #endregion

        #region Changes

        private protected override void ApplySelection(int index, bool selected)
        {
            // Selecting clears all indices first, so a dropdown holds at most one; deselecting
            // removes just that index.
            if (selected)
            {
                ClearSelectedIndices();
                InsertSelectedIndex(index);
            }
            else
                RemoveSelectedIndex(index);

            RefreshAppearances();
        }

        private protected override void ResetSelection()
        {
            ClearSelectedIndices();
            RefreshAppearances();
        }

        private protected override void SyncValueFromSelection()
        {
            // Only a single selected index yields a value, the export value of its item; zero or
            // several selected indices give null.
            switch (GetSelectedCount())
            {
                case 0:
                    SetValueString(null);
                    break;
                case 1:
                    SetValueString(GetItemExportValue(GetSelectedIndexAt(0)));
                    break;
                default:
                    SetValueString(null);
                    break;
            }
        }

        /// <summary>
        /// Stores the value object only and leaves the selection untouched, unlike the Value
        /// setter.
        /// </summary>
        internal void SetValueString(string? value) => base.ValueObject = PdfString.CreateOrNull(value);

        /// <summary>
        /// Returns a fresh dropdown at rect; the field's own data is not copied here.
        /// </summary>
        internal override PdfAnnotation CloneAnnotation(PdfRectangle rect) => CreateDropdown(rect);

        #endregion
    }
}
