namespace GemBox.Pdf.Forms {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Objects;

    /// <summary>
    /// Represents a list box field in an interactive form.
    /// </summary>
    public sealed partial class PdfListBoxField : PdfChoiceField {
        private static readonly ewp TopIndexKey = new(cep.vog(976854401), fwx.Number, 453, PdfVersion.PDF_1_0, bvd.Optional, null);

        static PdfListBoxField() => GemBox.Pdf.Objects.PdfBasicCollection.asqs(cue.yhx<PdfListBoxField>(dfl => new PdfListBoxField(dfl)));

        internal PdfListBoxField(GemBox.Pdf.Objects.PdfDictionary basicDictionary) : base(basicDictionary) {
        }

        internal static PdfListBoxField CreateListBoxField(PdfRectangle location) {
            PdfListBoxField field = new(GemBox.Pdf.Objects.PdfDictionary.Create());
            field.Initialize(location);
            return field;
        }

        /// <inheritdoc/>
        /// <remarks>
        /// This property is set to <see cref="Forms.PdfFieldType.ListBox"/> for instances of this class.
        /// </remarks>
        public override PdfFieldType FieldType => PdfFieldType.ListBox;

        private protected override object GetFieldValue() => this.Value;

        private protected override void SetFieldValue(object value) => this.Value = value;

        /// <summary>
        /// Gets or sets the field's value.
        /// </summary>
        /// <returns>The field's value: a single string, an array of strings, or <see langword="null"/> if the field has no value.</returns>
        public object Value {
            get {
                return this.autw switch {
                    GemBox.Pdf.Objects.PdfString pdfString => pdfString.ToString(),
                    GemBox.Pdf.Objects.PdfArray pdfValues => pdfValues.Select(pdfValue => pdfValue.ToString())
                        .ToArray(),
                    _ => null,
                };
            }
            set {
                this.SetValueObject(value);
                this.arqh();
            }
        }

        internal override string GetExportValue() {
            StringBuilder values = dnn.adok(16);
            foreach (PdfChoiceFieldItem item in this.Items) {
                values.Append(item.Value)
                    .Append('\r');
            }
            if (values.Length > 0) {
                --values.Length;
            }
            return dnn.adol(values);
        }

        internal override void SetExportValue(string value) {
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the field can hold multiple items as its value/selection.
        /// The default value is <see langword="false"/>.
        /// </summary>
        public bool MultipleSelection {
            get {
                return cng.xjg(this.arrs(), dmr.MultiSelect);
            }
            set {
                if (this.MultipleSelection != value) {
                    if ((this.MultipleSelection && !value) && (this.arpz() > 1)) {
                        int selectedIndex = this.arqd(0);
                        this.arqd();
                        this.arqb(selectedIndex);
                        this.ResetValue();
                    }
                    this.arrk(cng.xjg(this.arrs(), dmr.MultiSelect, value));
                    this.Appearance.apvo();
                }
            }
        }

        /// <summary>
        /// Gets all item indices that are selected.
        /// </summary>
        /// <value>An empty collection, if no indices are selected, otherwise contains all selected item indices.</value>
        public System.Collections.Generic.ICollection<int> SelectedIndices {
            get {
                if (this.selectedIndicesView == null) {
                    this.selectedIndicesView = new epq(this.Items);
                }
                return this.selectedIndicesView;
            }
        }

        /// <summary>
        /// Gets all items that are selected.
        /// </summary>
        /// <value>An empty collection, if no items are selected, otherwise contains all selected items.</value>
        public System.Collections.Generic.ICollection<PdfChoiceFieldItem> SelectedItems {
            get {
                if (this.selectedItemsView == null) {
                    this.selectedItemsView = new bpl(this.Items);
                }
                return this.selectedItemsView;
            }
        }

        /// <summary>
        /// Gets or sets the index of the first visible item. The default value is <c>0</c>.
        /// </summary>
        /// <value>A zero-based index of an item from the <see cref="PdfChoiceField.Items"/> collection.</value>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="value"/> is less than <c>0</c> or not less than the number of items.</exception>
        public int TopIndex {
            get {
                return ((GemBox.Pdf.Objects.PdfInteger)this.arrm(TopIndexKey))?.Value ?? 0;
            }
            set {
                bool changed = !(this.TopIndex == value);
                GemBox.Pdf.Objects.PdfDictionary target = this.arrm();
                ewp key = TopIndexKey;
                if ((value < 0) || (value >= this.Items.Count)) {
                    throw new ArgumentOutOfRangeException(cep.vog(976854410), value, frp.annz(0, this.Items.Count - 1));
                }
                target.asuo(key, GemBox.Pdf.Objects.PdfInteger.Create(value));
                if (changed) {
                    this.Appearance.apvo();
                }
            }
        }

        private protected override void SetItemSelected(int index, bool isSelect) {
            if (isSelect) {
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
            int selectedIndicesCount = this.arpz();
            switch (selectedIndicesCount) {
                case 0:
                    this.SetValueObject(null);
                    break;
                case 1:
                    this.SetValueObject(this.arqh(this.arqd(0)));
                    break;
                default:
                    string[] values = new string[selectedIndicesCount];
                    for (int i = 0; i < selectedIndicesCount; ++i) {
                        values[i] = this.arqh(this.arqd(i));
                    }
                    this.SetValueObject(values);
                    break;
            }
        }

        internal void SetValueObject(object value) {
            this.autw = value switch {
                string singleValue => GemBox.Pdf.Objects.PdfString.Create(singleValue),
                string[] multipleValues => GemBox.Pdf.Objects.PdfArray.Create(multipleValues.Select(value => GemBox.Pdf.Objects.PdfString.Create(value))),
                _ => null,
            };
        }

        internal override GemBox.Pdf.Annotations.PdfAnnotation CreateAnnotation(PdfRectangle location) {
            return CreateListBoxField(location);
        }
    }
}
