/*
 * Wraps a PDF dictionary as a submit-form action. It exposes the target URL from the "F" entry,
 * the field list, and options stored as bits of the "Flags" entry. The static constructor defines
 * both keys and registers a factory with DataSource2, so dictionaries of this type are wrapped as
 * SubmitFormAction. The submission format is not stored directly: it is read from and written to
 * three flag bits that are kept mutually exclusive. Every flag change goes through GetFlags and
 * SetFlags on the underlying dictionary, and values are read and written as inheritable.
 */
using System;
using System.Diagnostics;

internal sealed partial class SubmitFormAction : PdfObjectWrapper
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor urlKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor flagsKey;

    static SubmitFormAction()
    {
        urlKey = new PdfKeyDescriptor("F", (PdfObjectType2)80, 460, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        flagsKey = new PdfKeyDescriptor("Flags", PdfObjectType2.Number, 460, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        DataSource2.bnmd(TypeFactory.axri<SubmitFormAction>(pa => new SubmitFormAction(pa)));
    }

    private SubmitFormAction(PdfDictionary pa)
        : base(pa)
    {
    }

    /// <summary>
    /// Creates the wrapper over a fresh default owner and then writes its action type name, which
    /// the private constructor alone does not do.
    /// </summary>
    internal static SubmitFormAction Create()
    {
        var action = new SubmitFormAction(CreateDefaultOwner());
        action.__n261a26a857acbe9fc60148c4();
        return action;
    }

    internal override void __n261a26a857acbe9fc60148c4()
    {
        this.SetNameEntry(ActionType.SubmitForm);
    }

    public override ActionType CreateEntry()
    {
        return ActionType.SubmitForm;
    }

    /// <summary>
    /// The URL for the submission.
    /// </summary>
    public string GetUrl()
    {
        return CacheEntry2.aied(this.bnpm.GetInheritableValue(urlKey));
    }

    public void SetUrl(string value)
    {
        this.bnpm.SetInheritableValue(urlKey, CacheEntry2.aidc(value).GetSourceOwner().cpuf(false));
    }

    /// <summary>
    /// The fields format to be used when submitting form data.
    /// </summary>
    public ExportFormat GetFormat()
    {
        // Bits are checked in a fixed order, so SubmitPDF wins over XFDF, XFDF wins over the
        // ExportFormat bit, and no bit set means FDF.
        if (this.HasFlag(SubmitFlags.SubmitPDF))
        {
            return ExportFormat.PDF;
        }
        else if (this.HasFlag(SubmitFlags.XFDF))
        {
            return ExportFormat.XFDF;
        }
        else if (this.HasFlag(SubmitFlags.ExportFormat))
        {
            return ExportFormat.HTML;
        }

        return ExportFormat.FDF;
    }

    public void SetFormat(ExportFormat value)
    {
        // Skipping an unchanged format avoids rewriting the flags entry.
        if (value == this.GetFormat())
        {
            return;
        }

        // Each format sets at most one of the three bits and clears the other two; FDF clears all
        // three. Any other value changes nothing.
        switch (value)
        {
            case ExportFormat.PDF:
                this.SetFlag(SubmitFlags.SubmitPDF, true);
                this.SetFlag(SubmitFlags.XFDF, false);
                this.SetFlag(SubmitFlags.ExportFormat, false);
                return;
            case ExportFormat.XFDF:
                this.SetFlag(SubmitFlags.SubmitPDF, false);
                this.SetFlag(SubmitFlags.XFDF, true);
                this.SetFlag(SubmitFlags.ExportFormat, false);
                return;
            case ExportFormat.HTML:
                this.SetFlag(SubmitFlags.SubmitPDF, false);
                this.SetFlag(SubmitFlags.XFDF, false);
                this.SetFlag(SubmitFlags.ExportFormat, true);
                return;
            case ExportFormat.FDF:
                this.SetFlag(SubmitFlags.SubmitPDF, false);
                this.SetFlag(SubmitFlags.XFDF, false);
                this.SetFlag(SubmitFlags.ExportFormat, false);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Created on first use over the same dictionary and reused after that.
    /// </summary>
    public StringArrayNode GetFieldData()
    {
        if (this.uvk == null)
        {
            this.uvk = new StringArrayNode(this.bnpm);
        }
        return this.uvk;
    }

    /// <summary>
    /// Whether to include empty fields.
    /// </summary>
    public bool GetIncludeNoValueFields()
    {
        return this.HasFlag(SubmitFlags.IncludeNoValueFields);
    }

    public void SetIncludeNoValueFields(bool value)
    {
        // Writes only when the value actually changes.
        if (this.GetIncludeNoValueFields() != value)
        {
            this.SetFlag(SubmitFlags.IncludeNoValueFields, value);
        }
    }

    private bool HasFlag(SubmitFlags option)
    {
        return BitOps.baxw((int)GetFlags(this.bnpm), (int)option);
    }

    /// <summary>
    /// Reads the whole flag set, changes one bit and writes the set back, so the other bits are
    /// kept.
    /// </summary>
    private void SetFlag(SubmitFlags option, bool value)
    {
        SetFlags(this.bnpm, (SubmitFlags)BitOps.baxx((int)GetFlags(this.bnpm), (int)option, value));
    }

    internal static SubmitFlags GetFlags(PdfDictionary storage)
    {
        var iValue = (CachedNumber)storage.GetInheritableValue(flagsKey);
        // A missing entry reads as no flags.
        if (iValue == null)
        {
            return SubmitFlags.None;
        }
        else
        {
            return (SubmitFlags)iValue.GetInt32();
        }
    }

    internal static void SetFlags(PdfDictionary storage, SubmitFlags value)
    {
        // An empty flag set removes the entry instead of storing 0. Example: with only the
        // ExportFormat bit set, SetFormat(FDF) ends with a SetFlag call that clears it, leaving
        // None, so the Flags entry is removed.
        storage.SetInheritableValue(flagsKey, value == SubmitFlags.None ? null : CachedNumber.FromInt32((int)value));
    }
}
