using System;

internal static class BuiltInPropertyTable
{
    private static readonly System.Collections.Generic.IList<DocumentPropertyInfo> properties = new DocumentPropertyInfo[]{
            new DocumentPropertyInfo(StringTable.GetLabel(-535819669), StringTable.GetLabel(-535462675), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Title, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462780), StringTable.GetLabel(-535462675), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Author, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462702), StringTable.GetLabel(-535462675), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Subject, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535819590), StringTable.GetLabel(-535462675), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Comments, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462565), StringTable.GetLabel(-535807151), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Category, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462535), StringTable.GetLabel(-535807151), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Status, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535819604), StringTable.GetLabel(-535807151), true, GemBox.Spreadsheet.BuiltInDocumentProperties.Keywords, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462547), StringTable.GetLabel(-535807151), true, GemBox.Spreadsheet.BuiltInDocumentProperties.LastSavedBy, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535065249), string.Empty, false, GemBox.Spreadsheet.BuiltInDocumentProperties.Manager, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535065267), string.Empty, false, GemBox.Spreadsheet.BuiltInDocumentProperties.Company, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535544833), string.Empty, false, GemBox.Spreadsheet.BuiltInDocumentProperties.HyperlinkBase, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535544883), string.Empty, false, GemBox.Spreadsheet.BuiltInDocumentProperties.Application, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462766), StringTable.GetLabel(-535807151), true, GemBox.Spreadsheet.BuiltInDocumentProperties.DateLastPrinted, false),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462720), StringTable.GetLabel(-535462682), true, GemBox.Spreadsheet.BuiltInDocumentProperties.DateContentCreated, true),
            new DocumentPropertyInfo(StringTable.GetLabel(-535462658), StringTable.GetLabel(-535462682), true, GemBox.Spreadsheet.BuiltInDocumentProperties.DateLastSaved, true)
        };
    /// <summary>
    /// Lookups scan in table order and return the first match or null.
    /// </summary>
    public static DocumentPropertyInfo FindByNameTypeAndFlag(string title, string subject, bool isEnabled)
    {
        foreach (DocumentPropertyInfo info in properties)
        {
            if (info.GetTitle() == title && info.GetSubject() == subject && info.GetIsEnabled() == isEnabled)
            {
                return info;
            }
        }

        return null;
    }
    public static DocumentPropertyInfo FindByNameAndFlag(string title, bool isEnabled)
    {
        foreach (DocumentPropertyInfo info in properties)
        {
            if (info.GetTitle() == title && info.GetIsEnabled() == isEnabled)
            {
                return info;
            }
        }

        return null;
    }
    public static DocumentPropertyInfo FindByProperty(GemBox.Spreadsheet.BuiltInDocumentProperties property)
    {
        foreach (DocumentPropertyInfo info in properties)
        {
            // Matches the first entry for the given property, or null if none.
            if (info.GetBuiltInProperties().Equals(property))
            {
                return info;
            }
        }

        return null;
    }
}
