/*
 * Wraps a PDF dictionary as a submit-form action, giving access to its target URL, export format,
 * selected fields and include-empty-fields option. Export format and the empty-fields option are
 * bits of one Flags integer, read and written through GetFlags and SetFlags. The export format is
 * encoded by which of three flags is set. A static constructor registers a factory so that
 * dictionaries can be wrapped as this type.
 */
using System.Diagnostics;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
    internal sealed class PdfSubmitFormAction : PdfAction
    {
        /// <summary>
        /// F is required and may be a string or a dictionary; Flags and CharSet are optional.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo FEntryInfo = new PdfDictionaryEntryInfo("F", PdfValueTypes.String | PdfValueTypes.Dictionary, 460, PdfVersion.PDF_1_0, PdfValueOptions.Required, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo FlagsEntryInfo = new PdfDictionaryEntryInfo("Flags", PdfValueTypes.Number, 460, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfDictionaryEntryInfo CharSetEntryInfo = new PdfDictionaryEntryInfo("CharSet", PdfValueTypes.String, 460, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PdfFormActionSelectedFieldCollection selectedFields;

        static PdfSubmitFormAction()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary<PdfSubmitFormAction>(dictionary => new PdfSubmitFormAction(dictionary)));
        }

        private PdfSubmitFormAction(PdfDictionary dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// A new action gets a fresh dictionary and has its action type set before it is returned.
        /// </summary>
        internal static PdfSubmitFormAction Create()
        {
            var action = new PdfSubmitFormAction(CreateDictionary());
            action.Initialize();
            return action;
        }

        internal override void Initialize() => SetActionType(PdfActionType.SubmitForm);

        public override PdfActionType ActionType => PdfActionType.SubmitForm;

        public string Url
        {
            get => PdfFileSpecification.GetFileSpecificationString(dictionary[FEntryInfo]);
            set => dictionary[FEntryInfo] = (PdfBasicObject)PdfFileSpecification.CreateUrl(value).Dictionary.AsSettable(false);
        }

        public PdfFormDataFormat ExportFormat
        {
            // Flags are checked in priority order: SubmitPDF, then XFDF, then ExportFormat, with
            // FDF when none is set; if both SubmitPDF and XFDF are set, PDF is reported.
            get
            {
                if (HasFlag(PdfFormActionFlags.SubmitPDF))
                    return PdfFormDataFormat.PDF;
                if (HasFlag(PdfFormActionFlags.XFDF))
                    return PdfFormDataFormat.XFDF;
                if (HasFlag(PdfFormActionFlags.ExportFormat))
                    return PdfFormDataFormat.HTML;
                return PdfFormDataFormat.FDF;
            }
            set
            {
                if (value == ExportFormat)
                    return;

                // Each case sets its own flag and clears the other two, so at most one of them
                // stays set; a value outside these four changes nothing.
                switch (value)
                {
                    case PdfFormDataFormat.PDF:
                        SetFormActionFlag(PdfFormActionFlags.SubmitPDF, true);
                        SetFormActionFlag(PdfFormActionFlags.XFDF, false);
                        SetFormActionFlag(PdfFormActionFlags.ExportFormat, false);
                        break;
                    case PdfFormDataFormat.XFDF:
                        SetFormActionFlag(PdfFormActionFlags.SubmitPDF, false);
                        SetFormActionFlag(PdfFormActionFlags.XFDF, true);
                        SetFormActionFlag(PdfFormActionFlags.ExportFormat, false);
                        break;
                    case PdfFormDataFormat.HTML:
                        SetFormActionFlag(PdfFormActionFlags.SubmitPDF, false);
                        SetFormActionFlag(PdfFormActionFlags.XFDF, false);
                        SetFormActionFlag(PdfFormActionFlags.ExportFormat, true);
                        break;
                    case PdfFormDataFormat.FDF:
                        SetFormActionFlag(PdfFormActionFlags.SubmitPDF, false);
                        SetFormActionFlag(PdfFormActionFlags.XFDF, false);
                        SetFormActionFlag(PdfFormActionFlags.ExportFormat, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Created on first access and reads from the same dictionary.
        /// </summary>
        public PdfFormActionSelectedFieldCollection SelectedFields => selectedFields ??= new PdfFormActionSelectedFieldCollection(dictionary);

        public bool IncludeEmptyFields
        {
            get => HasFlag(PdfFormActionFlags.IncludeNoValueFields);
            set
            {
                if (IncludeEmptyFields != value)
                    SetFormActionFlag(PdfFormActionFlags.IncludeNoValueFields, value);
            }
        }

        private bool HasFlag(PdfFormActionFlags flag) =>
            EnumHelper.HasFlag((int)GetFlags(dictionary), (int)flag);

        /// <summary>
        /// Reads the current Flags value, changes one bit and writes the whole value back.
        /// </summary>
        private void SetFormActionFlag(PdfFormActionFlags flag, bool value) =>
            SetFlags(dictionary, (PdfFormActionFlags)EnumHelper.SetFlag((int)GetFlags(dictionary), (int)flag, value));

        internal static PdfFormActionFlags GetFlags(PdfDictionary dictionary)
        {
            // A missing Flags entry reads as None.
            var flags = (PdfInteger)(object)dictionary[FlagsEntryInfo];
            if (flags == null)
                return PdfFormActionFlags.None;
            return (PdfFormActionFlags)flags.Value;
        }

        /// <summary>
        /// None removes the Flags entry instead of storing zero.
        /// </summary>
        internal static void SetFlags(PdfDictionary dictionary, PdfFormActionFlags value) =>
            dictionary[FlagsEntryInfo] = (PdfBasicObject)(value == PdfFormActionFlags.None ? null : PdfInteger.Create((int)value));
    }
}
