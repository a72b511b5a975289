/*
 * Copies metadata from an ecp source into the built-in properties of the presentation document
 * taken from the writer at construction. A string value is written only when it is neither null
 * nor empty, and a date only when it is present, so absent values leave whatever the dictionary
 * already held. Dates are converted to UTC and formatted with one format string under the
 * invariant culture. The keyword list is joined into a single string.
 */
using System.Globalization;
using GemBox.Presentation;

internal sealed partial class DocumentPropertiesWriter : gfk {
    public DocumentPropertiesWriter(PresentationWriter writer, NodeItem node) : base(node)
    {
        bpgn = writer.GetDocument();
    }

    /// <inheritdoc />
    public override object BuiltInProperties
    {
        get
        {
            return bpgn.DocumentProperties.BuiltIn;
        }
    }

    /// <inheritdoc />
    protected override void EmitResult(ecp source)
    {
        Guard2.NotNull(source, StringTable.bvwc(-1061145267));
        BuiltInDocumentPropertiesDictionary properties = bpgn.DocumentProperties.BuiltIn;
        bool hasTitle = !string.IsNullOrEmpty(source.armo());
        if (hasTitle)
        {
            properties[BuiltInDocumentProperty.Title] = source.armo();
        }

        bool hasAuthor = !string.IsNullOrEmpty(source.arme());
        if (hasAuthor)
        {
            properties[BuiltInDocumentProperty.Author] = source.arme();
        }

        bool hasSubject = !string.IsNullOrEmpty(source.armm());
        if (hasSubject)
        {
            properties[BuiltInDocumentProperty.Subject] = source.armm();
        }

        bool hasComments = !string.IsNullOrEmpty(source.armg());
        if (hasComments)
        {
            properties[BuiltInDocumentProperty.Comments] = source.armg();
        }

        bool hasCreated = source.armq() != null;
        if (hasCreated)
        {
            // UtcDateTime normalizes the offset first, so the same instant gives the same text
            // whatever offset it was stored with. The two dates below share this format string.
            properties[BuiltInDocumentProperty.DateContentCreated] =
                source.armq().Value.UtcDateTime.ToString(StringTable.bvwc(-1060923863), CultureInfo.InvariantCulture);
        }

        bool hasSaved = source.arms() != null;
        if (hasSaved)
        {
            properties[BuiltInDocumentProperty.DateLastSaved] =
                source.arms().Value.UtcDateTime.ToString(StringTable.bvwc(-1060923863), CultureInfo.InvariantCulture);
        }

        bool hasPrinted = source.arly() != null;
        if (hasPrinted)
        {
            properties[BuiltInDocumentProperty.DateLastPrinted] =
                source.arly().Value.UtcDateTime.ToString(StringTable.bvwc(-1060923863), CultureInfo.InvariantCulture);
        }

        bool hasCategory = !string.IsNullOrEmpty(source.arlr());
        if (hasCategory)
        {
            properties[BuiltInDocumentProperty.Category] = source.arlr();
        }

        bool hasStatus = !string.IsNullOrEmpty(source.arlt());
        if (hasStatus)
        {
            properties[BuiltInDocumentProperty.Status] = source.arlt();
        }

        {
            bool hasKeywords = source.arlv().Count > 0;
            if (hasKeywords)
            {
                // Each element's ToString is appended, with the separator only between elements:
                // three items a, b, c become a, separator, b, separator, c, with no separator at
                // the end. An empty list leaves the Keywords property untouched.
                string keywords = string.Empty;
                for (int index = 0; index < source.arlv().Count; index++)
                {
                    keywords += source.arlv()[index].ToString();
                    bool hasMore = index < source.arlv().Count - 1;
                    if (hasMore)
                    {
                        keywords += StringTable.bvwc(-1060878825);
                    }
                }

                properties[BuiltInDocumentProperty.Keywords] = keywords;
            }

            bool hasLastSavedBy = !string.IsNullOrEmpty(source.arlw());
            if (hasLastSavedBy)
            {
                properties[BuiltInDocumentProperty.LastSavedBy] = source.arlw();
            }
        }
    }
}
