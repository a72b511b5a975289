/*
 * Builds a fresh ContentRecord as Specification for a document and later applies it.
 * WriteByFormatId picks name and owner strings by comparing the document's format GUID with three
 * known values. WriteStandard delegates to akzr with a fixed key. WriteOrFallback tries akzs with
 * that key and falls back to the GUID lookup when it returns false. Apply hands Specification to
 * akzq only when it is not null.
 */
using System;

internal sealed partial class DocumentHistory : FileHandlerBase
{
    public DocumentHistory()
    {
    }

    public ContentRecord Specification
    {
        get
        {
            return bpbr;
        }
        private set
        {
            bpbr = value;
        }
    }

    public void WriteByFormatId(Document3 document)
    {
        Guid formatId = document.xtz().aecx();
        Specification = new ContentRecord();
        // Any GUID other than the three known ones ends in NotImplementedException, and by then
        // Specification has already been replaced.
        bool isAlt = formatId == Localization.KnownGuids.AltGuid;
        if (isAlt)
        {
            Specification.SetName(StringTable.bvwc(-1060936569));
            Specification.SetOwner(StringTable.bvwc(-1060936559));
        }
        else
        {
            bool isSpare = formatId == Localization.KnownGuids.SpareGuid;
            if (isSpare)
            {
                // In this case name and owner read the same string table entry.
                Specification.SetName(StringTable.bvwc(-1060936473));
                Specification.SetOwner(StringTable.bvwc(-1060936473));
            }
            else
            {
                bool isExtra = formatId == Localization.KnownGuids.ExtraGuid;
                if (isExtra)
                {
                    Specification.SetName(StringTable.bvwc(-1060936460));
                    Specification.SetOwner(StringTable.bvwc(-1060936509));
                }
                else
                {
                    throw new NotImplementedException();
                }
            }
        }

        akzq(document);
    }

    public void WriteStandard(Document3 document)
    {
        Specification = new ContentRecord();
        akzr(document, Specification, StringTable.bvwc(-1060936667));
    }

    public void WriteOrFallback(Document3 document)
    {
        Specification = new ContentRecord();
        bool notWritten = !akzs(document, Specification, StringTable.bvwc(-1060936667));
        if (notWritten)
        {
            // WriteByFormatId replaces the record created above with a new one.
            WriteByFormatId(document);
        }
    }

    /// <inheritdoc />
    public override void Apply(Document3 document)
    {
        if (Specification != null)
        {
            akzq(document, (IPendingOperation) Specification, StringTable.bvwc(-1060936667));
        }
    }
}
