using System;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents an interactive form field of type <see cref="PdfFieldType.CheckBox"/>.
    /// </summary>
    /// <inheritdoc/>
    public sealed class PdfCheckBoxField : PdfToggleButtonField
    {
        private static readonly PdfName DefaultStateName;

        static PdfCheckBoxField()
        {
            // Cached name used as the default state for check boxes.
            DefaultStateName = PdfName.CreateCached(PdfResourceStrings.ResolveString(1898149832));
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfCheckBoxField>(fieldDictionary => new PdfCheckBoxField(fieldDictionary)));
        }

        internal PdfCheckBoxField(PdfDictionary dictionary) : base(dictionary)
        { }

        internal static PdfCheckBoxField CreateCheckBox(PdfRectangle bounds)
        {
            var value = new PdfCheckBoxField(PdfDictionary.Create());
            value.InitializeWidget(bounds);
            return value;
        }

        /// <inheritdoc/>
        public override PdfFieldType FieldType => PdfFieldType.CheckBox;

        /// <summary>
        /// Gets or sets the export value for this field's widget, the name of the appearance to show when the <see cref="PdfCheckBoxField"/> is in its on state.
        /// </summary>
        /// <exception cref="System.ArgumentException">ExportValue value is <see langword="null"/> or an empty string.</exception>
        public string? ExportValue
        {
            get => this.GetCurrentValue()?.ToString();
            [param: System.Diagnostics.CodeAnalysis.DisallowNull]
            set
            {
                // Null and empty values throw, and the value is stored as a name, the name of the
                // on-state appearance.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("ExportValue cannot be null, empty or start with '/' character.");
                else if (value != this.ExportValue)
                    this.SetCurrentValue(PdfName.Create(value));
            }
        }

        /// <summary>
        /// A check box has only on and off states, never a third.
        /// </summary>
        private protected override bool IsTriState() => false;

        internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds) => CreateCheckBox(bounds);
    }
}
