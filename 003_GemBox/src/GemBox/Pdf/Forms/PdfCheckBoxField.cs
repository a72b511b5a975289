/*
 * Represents a check-box field, a toggle button whose export value is the name used for its
 * checked appearance. The static constructor registers a factory for wrapping dictionaries, and
 * Create initializes a new dictionary for given bounds. ExportValue reads and writes the base
 * AppearanceExportValue as a string.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Annotations;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfCheckBoxField : PdfToggleButtonField
    {
        #region Constructors

        static PdfCheckBoxField()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfCheckBoxField(dictionary)));
        }

        internal PdfCheckBoxField(PdfDictionary dictionary) : base(dictionary)
        { }

        #endregion Constructors

        #region Methods

        internal static PdfCheckBoxField Create(PdfRectangle bounds)
        {
            var dictionary = PdfDictionary.Create();
            var result = new PdfCheckBoxField(dictionary);
            result.Initialize(bounds);

            return result;
        }

        #endregion Methods

        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfName YesState = PdfName.Intern("Yes");

        #endregion Fields

        #region Properties

        public override PdfFieldType FieldType => PdfFieldType.CheckBox;

        public string? ExportValue
        {
            get => this.AppearanceExportValue?.ToString();
            [param: DisallowNull]
            set
            {
                // Null or empty values throw ArgumentException.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentException("Argument cannot be null or empty.");

                // An equal value is not written again, so the export value is replaced only when
                // it actually differs.
                if (!string.Equals(value, this.ExportValue))
                    this.AppearanceExportValue = PdfName.Create(value!);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected override bool CheckedIndependently => false;

        #endregion Properties

        #region Methods

        internal override PdfAnnotation? CreateClone(PdfRectangle bounds)
        {
            // Returns a new, freshly initialized check box at the given bounds; this field's state
            // is not copied.
            return Create(bounds);
        }

        #endregion Methods
    }
}
