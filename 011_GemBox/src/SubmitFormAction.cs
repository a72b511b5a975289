internal sealed partial class SubmitFormAction : PdfDictionaryBase {
    static SubmitFormAction()
    {
        // The URL entry is marked Required, and the flags entry is numeric and Optional. The
        // factory lets stored dictionaries of this kind be wrapped in SubmitFormAction.
        SubmitUrlEntry = new VersionedName(StringTable.bvwc(-1060730242), (PdfObjectType) 80, 0x1CC, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
        SubmitFlagsEntry = new VersionedName(StringTable.bvwc(-1061107949), PdfObjectType.Number, 0x1CC, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<SubmitFormAction>(storage => new SubmitFormAction(storage)));
    }

    private SubmitFormAction(PdfDictionary storage) : base(storage) {
    }

    internal static SubmitFormAction Create()
    {
        SubmitFormAction action = new SubmitFormAction(PdfDictionaryBase.CreateStorage());
        action.ConfigureAction();
        return action;
    }

    internal override void ConfigureAction()
    {
        SetContent(LinkActionType.SubmitForm);
    }

    public override LinkActionType GetActionType()
    {
        return LinkActionType.SubmitForm;
    }

    public string GetUrl()
    {
        return FileSpecification.azvo(bpcx.biky(SubmitUrlEntry));
    }

    public void SetUrl(string url)
    {
        // Unlike OpenFileAction, the URL goes through FileSpecification.CreateVolatile.
        bpcx.bikz(SubmitUrlEntry, FileSpecification.CreateVolatile(url).GetStorage().blgy(false));
    }

    public AnnotationFormat GetSubmitFormat()
    {
        // Flags are checked in a fixed order: SubmitPDF wins over XFDF, and XFDF over
        // ExportFormat. With none of the three set, the format reads as FDF, and flags with both
        // SubmitPDF and XFDF report PDF.
        bool isPdf = HasFlag(FormSubmitFlags.SubmitPDF);
        AnnotationFormat result;
        if (isPdf)
        {
            result = AnnotationFormat.PDF;
        }
        else
        {
            bool isXfdf = HasFlag(FormSubmitFlags.XFDF);
            if (isXfdf)
            {
                result = AnnotationFormat.XFDF;
            }
            else
            {
                bool isHtml = HasFlag(FormSubmitFlags.ExportFormat);
                result = isHtml ? AnnotationFormat.HTML : AnnotationFormat.FDF;
            }
        }
        return result;
    }

    public void SetSubmitFormat(AnnotationFormat format)
    {
        // Nothing is written when the format already reads as requested. Otherwise each case
        // writes all three flags, leaving only the chosen one set, or none for FDF, which clears
        // any combination left by other writers. A value outside the four cases changes nothing.
        // Each SetFlag call reads and rewrites the flags entry on its own.
        AnnotationFormat current = GetSubmitFormat();
        bool changed = format != current;
        if (changed)
        {
            switch (format)
            {
                case AnnotationFormat.PDF:
                {
                    SetFlag(FormSubmitFlags.SubmitPDF, true);
                    SetFlag(FormSubmitFlags.XFDF, false);
                    SetFlag(FormSubmitFlags.ExportFormat, false);
                    break;
                }
                case AnnotationFormat.XFDF:
                {
                    SetFlag(FormSubmitFlags.SubmitPDF, false);
                    SetFlag(FormSubmitFlags.XFDF, true);
                    SetFlag(FormSubmitFlags.ExportFormat, false);
                    break;
                }
                case AnnotationFormat.HTML:
                {
                    SetFlag(FormSubmitFlags.SubmitPDF, false);
                    SetFlag(FormSubmitFlags.XFDF, false);
                    SetFlag(FormSubmitFlags.ExportFormat, true);
                    break;
                }
                case AnnotationFormat.FDF:
                {
                    SetFlag(FormSubmitFlags.SubmitPDF, false);
                    SetFlag(FormSubmitFlags.XFDF, false);
                    SetFlag(FormSubmitFlags.ExportFormat, false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Created on first use over the same dictionary and cached for later calls.
    /// </summary>
    public gmy GetFieldSet()
    {
        bool missing = fieldSet == null;
        if (missing)
        {
            fieldSet = new gmy(bpcx);
        }

        return fieldSet;
    }

    public bool GetIncludeNoValueFields()
    {
        return HasFlag(FormSubmitFlags.IncludeNoValueFields);
    }

    public void SetIncludeNoValueFields(bool value)
    {
        // Skips the write when the flag already matches.
        bool changed = GetIncludeNoValueFields() != value;
        if (changed)
        {
            SetFlag(FormSubmitFlags.IncludeNoValueFields, value);
        }
    }

    private bool HasFlag(FormSubmitFlags flag)
    {
        return EnumFormatter.byjl((int) ReadFlags(bpcx), (int) flag);
    }

    private void SetFlag(FormSubmitFlags flag, bool value)
    {
        WriteFlags(bpcx, (FormSubmitFlags) EnumFormatter.byjm((int) ReadFlags(bpcx), (int) flag, value));
    }

    internal static FormSubmitFlags ReadFlags(PdfDictionary dictionary)
    {
        // A missing entry reads as None.
        PdfInteger flags = (PdfInteger) dictionary.biky(SubmitFlagsEntry);
        return flags == null ? FormSubmitFlags.None : (FormSubmitFlags) flags.bqgd();
    }

    internal static void WriteFlags(PdfDictionary dictionary, FormSubmitFlags flags)
    {
        // None is stored as null rather than as an integer zero, and any other value is stored as
        // a PdfInteger.
        dictionary.bikz(SubmitFlagsEntry, flags == FormSubmitFlags.None ? null : PdfInteger.bqgf((int) flags));
    }
}
