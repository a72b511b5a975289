/*
 * Represents a push-button form field stored in a PDF dictionary. The static constructor registers
 * a factory so dictionaries can be wrapped as this type. Create makes an empty dictionary and
 * initializes it for the given bounds, marking it as a button with the Pushbutton flag. The
 * appearance object is created lazily, and the highlight mode lives in the H entry.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Annotations;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfButtonField : PdfField
    {
        #region Methods

        internal static PdfButtonField Create(PdfRectangle bounds)
        {
            var dictionary = PdfDictionary.Create();
            var result = new PdfButtonField(dictionary);
            result.Initialize(bounds);

            return result;
        }

        #endregion Methods

        #region Constructors

        static PdfButtonField()
        {
            // Registers a factory that wraps a dictionary in a new button field.
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(dictionary => new PdfButtonField(dictionary)));
        }

        internal PdfButtonField(PdfDictionary dictionary) : base(dictionary)
        { }

        #endregion Constructors

        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo HEntryInfo = new PdfDictionaryEntryInfo("H", PdfValueTypes.Name, 416, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfButtonAppearance? appearance;

        #endregion Fields

        #region Properties

        public override PdfFieldType FieldType => PdfFieldType.Button;

        /// <summary>
        /// Created on first access and kept, so settings made through it persist between reads.
        /// </summary>
        public PdfButtonAppearance Appearance => this.appearance ??= new PdfButtonAppearance(this);

        private protected override PdfAppearance AppearanceCore => this.Appearance;

        public PdfHighlightMode HighlightMode
        {
            // When the H entry yields no enum value, Invert is reported.
            get => PdfEnum.GetEnum<PdfHighlightMode>(this.dictionary.GetValue<PdfName>(HEntryInfo)) ?? PdfHighlightMode.Invert;
            // Invert is written as null rather than as a name, so only other modes store an H
            // entry.
            set => this.dictionary[HEntryInfo] = (value != PdfHighlightMode.Invert) ? PdfEnum.GetName(value) : null;
        }

        private protected override object? ValueCore
        {
            // Push buttons carry no value: reading gives null and setting throws.
            get => null;
            set => throw new InvalidOperationException();
        }

        #endregion Properties

        #region Methods

        private protected override void Initialize(PdfRectangle bounds)
        {
            base.Initialize(bounds);
            this.FieldObjectType = PdfFieldObjectType.Button;
            // Only the Pushbutton bit is turned on; the other flags set by base initialization are
            // kept.
            this.FieldFlags = PdfFieldFlagsHelper.Set(this.FieldFlags, PdfFieldFlags.Pushbutton, true);
        }

        internal override PdfAnnotation? CreateClone(PdfRectangle bounds)
        {
            // Returns a freshly initialized button at the new bounds; nothing is copied from this
            // field.
            return Create(bounds);
        }

        #endregion Methods
    }
}
