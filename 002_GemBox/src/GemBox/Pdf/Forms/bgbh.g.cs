namespace GemBox.Pdf.Forms {
    using System.Linq;
    using Objects;

    /// <summary>
    /// Represents a dropdown field in an interactive form. It can be one of the following:
    /// <list type="bullet">
    /// <item><description>A dropdown list &#8212; displays an option menu from which the user can select one option.</description></item>
    /// <item><description>An editable combo box &#8212; consists of a text field where the user can enter text such as a search query or a filename, accompanied by a dropdown list of predefined choices from which the user can select one option.</description></item>
    /// </list>
    /// </summary>
    public sealed class PdfDropdownField : PdfChoiceField {
        static PdfDropdownField() => GemBox.Pdf.Objects.PdfBasicCollection.asqs(cue.yhx<PdfDropdownField>(dfl => new PdfDropdownField(dfl)));

        internal PdfDropdownField(GemBox.Pdf.Objects.PdfDictionary basicDictionary) : base(basicDictionary) {
        }

        internal static PdfDropdownField CreateDropdownField(PdfRectangle location) {
            PdfDropdownField field = new(GemBox.Pdf.Objects.PdfDictionary.Create());
            field.Initialize(location);
            return field;
        }

        private protected override void Initialize(PdfRectangle location) {
            base.Initialize(location);
            this.arrk(cng.xjg(this.arrs(), dmr.Combo, true));
        }

        /// <inheritdoc/>
        /// <remarks>
        /// This property is set to <see cref="PdfFieldType.Dropdown"/> for instances of this class.
        /// </remarks>
        public override PdfFieldType FieldType => PdfFieldType.Dropdown;

        private protected override object GetFieldValue() => this.Value;

        private protected override void SetFieldValue(object value) => this.Value = (string)value;

        /// <summary>
        /// Gets or sets the field's value.
        /// </summary>
        /// <returns>The field's value, or <see langword="null"/> if the field has no value.</returns>
        public string Value {
            get {
                return ((GemBox.Pdf.Objects.PdfString)this.autw)?.ToString();
            }
            set {
                this.SetStringValue(value);
                this.arqh();
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the field is required when interacting with the user.
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool Required {
            get {
                return cng.xjg(this.arrs(), dmr.Required);
            }
            set {
                this.arrk(cng.xjg(this.arrs(), dmr.Required, value));
            }
        }

        internal override string GetExportValue() {
            return this.SelectedItem?.Value;
        }

        internal override void SetExportValue(string value) {
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the combobox is editable, which means that the user can enter custom text, instead of choosing one of the items.
        /// The default value is <see langword="false"/>, which means that the combobox is <i>not</i> editable.
        /// </summary>
        public bool AllowCustomText {
            get {
                return cng.xjg(this.arrs(), dmr.Edit);
            }
            set {
                if (this.AllowCustomText != value) {
                    if ((this.AllowCustomText && !value) && (this.autt == null) && (this.Value != null)) {
                        this.Value = null;
                    }
                    this.arrk(cng.xjg(this.arrs(), dmr.Edit, value));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the field is spell checked when interacting with the user.
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool CheckSpelling {
            get {
                return !cng.xjg(this.arrs(), dmr.DoNotSpellCheck);
            }
            set {
                if (this.CheckSpelling != value) {
                    this.arrk(cng.xjg(this.arrs(), dmr.DoNotSpellCheck, !value));
                }
            }
        }

        private protected override void SetItemSelected(int index, bool isSelect) {
            if (isSelect) {
                this.arqd();
                this.arqb(index);
            } else {
                this.arqc(index);
            }
            this.asef();
        }

        private protected override void ClearSelection() {
            this.arqd();
            this.asef();
        }

        private protected override void ResetValue() {
            switch (arpz()) {
                case 0:
                    this.SetStringValue((string)null);
                    break;
                case 1:
                    this.SetStringValue(this.arqh(this.arqd(0)));
                    break;
                default:
                    this.SetStringValue((string)null);
                    break;
            }
        }

        internal void SetStringValue(string value) {
            this.autw = GemBox.Pdf.Objects.PdfString.ataz(value);
        }

        internal override GemBox.Pdf.Annotations.PdfAnnotation CreateAnnotation(PdfRectangle location) {
            return CreateDropdownField(location);
        }
    }
}
