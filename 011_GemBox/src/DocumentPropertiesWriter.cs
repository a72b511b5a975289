/*
 * Copies core package properties into the presentation's built-in document properties. Each entry
 * is copied only when it has a value, so an absent property leaves the existing dictionary entry
 * untouched. Dates are converted to UTC and formatted with the invariant culture. Keywords are
 * joined into one string with a separator between items.
 */
using System.Globalization;

internal sealed partial class DocumentPropertiesWriter : PropertiesPartBase
{
    public DocumentPropertiesWriter(PackageReaderContext context, PackagePart part)
        : base(part)
    {
        presentation = context.GetPresentation();
    }

    /// <summary>
    /// The owner reported for this part is the built-in properties dictionary, not the presentation
    /// itself.
    /// </summary>
    public override object GetOwner()
    {
        return presentation.DocumentProperties.BuiltIn;
    }

    protected override void WriteProperties(CoreProperties properties)
    {
        // A null properties argument throws before any entry is written.
        ArgumentChecker.NotNull(properties, StringLookup.Get(-1326444930));
        GemBox.Presentation.BuiltInDocumentPropertiesDictionary builtIn = presentation.DocumentProperties.BuiltIn;
        if (properties.GetTitle() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Title] = properties.GetTitle();
        }
        if (properties.GetCreator() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Author] = properties.GetCreator();
        }
        if (properties.GetSubject() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Subject] = properties.GetSubject();
        }
        if (properties.GetDescription() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Comments] = properties.GetDescription();
        }
        if (properties.GetCreated().HasValue)
        {
            // All three dates use the same UTC conversion and format string, so the stored text
            // depends on neither the current culture nor the offset of the source value.
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.DateContentCreated] = properties.GetCreated().Value.UtcDateTime.ToString(StringLookup.Get(-1326224723), CultureInfo.InvariantCulture);
        }
        if (properties.GetModified().HasValue)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.DateLastSaved] = properties.GetModified().Value.UtcDateTime.ToString(StringLookup.Get(-1326224723), CultureInfo.InvariantCulture);
        }
        if (properties.GetLastPrinted().HasValue)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.DateLastPrinted] = properties.GetLastPrinted().Value.UtcDateTime.ToString(StringLookup.Get(-1326224723), CultureInfo.InvariantCulture);
        }
        if (properties.GetCategory() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Category] = properties.GetCategory();
        }
        if (properties.GetContentStatus() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Status] = properties.GetContentStatus();
        }

        // An empty keyword list writes nothing. Three items a, b and c become a, separator, b,
        // separator, c, because the separator follows every item except the last.
        var keywordList = properties.GetKeywords();
        if (keywordList.Count > 0)
        {
            string keywords = string.Empty;
            for (int i = 0; i < keywordList.Count; i++)
            {
                keywords += keywordList[i].ToString();
                if (i < keywordList.Count - 1)
                {
                    keywords += StringLookup.Get(-1326166611);
                }
            }
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.Keywords] = keywords;
        }
        if (properties.GetLastModifiedBy() != null)
        {
            builtIn[GemBox.Presentation.BuiltInDocumentProperty.LastSavedBy] = properties.GetLastModifiedBy();
        }
    }
}
