/*
 * Wraps a PDF field dictionary as a push-button form field. The static constructor registers a
 * factory so that matching dictionaries are turned into this type. CreateButton builds a new
 * dictionary and then calls InitializeWidget, which marks it as a button field with the Pushbutton
 * flag set. Appearance is created on first access and handed to the base class through
 * GetAppearance. The field holds no value: reading it gives null and writing it throws.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    /// <summary>
    /// Represents an interactive form field of type <see cref="PdfFieldType.Button"/>.
    /// </summary>
    public sealed class PdfButtonField : PdfField
    {
        private static readonly PdfPropertyInfo HighlightModeProperty;

        private PdfButtonAppearance? appearance;

        static PdfButtonField()
        {
            HighlightModeProperty = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898421680), PdfObjectType.Name, 416, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
            PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfButtonField>(fieldDictionary => new PdfButtonField(fieldDictionary)));
        }

        internal PdfButtonField(PdfDictionary dictionary) : base(dictionary)
        { }

        internal static PdfButtonField CreateButton(PdfRectangle bounds)
        {
            var value = new PdfButtonField(PdfDictionary.Create());
            value.InitializeWidget(bounds);
            return value;
        }

        private protected override void InitializeWidget(PdfRectangle bounds)
        {
            base.InitializeWidget(bounds);

            // Runs after the base setup, so the type and flag are applied to the widget the base
            // has just built. The current flags are read first, so only the Pushbutton bit is
            // changed.
            this.SetFieldType(FormFieldType.Button);
            this.SetFieldFlags(EnumFlags.SetFlag(this.GetFieldFlags(), FieldFlag.Pushbutton, true));
        }

        /// <inheritdoc/>
        public override PdfFieldType FieldType => PdfFieldType.Button;

        /// <inheritdoc cref="PdfButtonAppearance"/>
        public PdfButtonAppearance Appearance => this.appearance ??= new PdfButtonAppearance(this);

        private protected override PdfAppearance GetAppearance() => this.Appearance;

        /// <summary>
        /// Sets the annotation's highlight mode, the visual effect to be used when the mouse button is pressed or held down inside its active area.
        /// </summary>
        public PdfHighlightMode HighlightMode
        {
            // Invert is passed as null rather than as a name object.
            set => this.Dictionary.SetEntry(HighlightModeProperty, value != PdfHighlightMode.Invert ? EnumHelper.ToPdfObject(value) : null);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected override object? ValueObject { get => null; set => throw new InvalidOperationException(); }

        /// <summary>
        /// Each call builds a new pushbutton with its own dictionary.
        /// </summary>
        internal override PdfAnnotation CreateAnnotation(PdfRectangle bounds) => CreateButton(bounds);
    }
}
