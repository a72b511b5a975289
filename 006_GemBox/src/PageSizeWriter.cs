/*
 * Appends page size text for a PageSetup: seven named paper types are written by their lowercased
 * enum name, e.g. A4 as a4, and every other type as width and height through two format strings.
 */
using System;
using System.Globalization;
using System.Text;
using GemBox.Document;

internal static class PageSizeWriter
{
    public static void WritePageSize(PageSetup pageSetup, StringBuilder stream)
    {
        switch (pageSetup.PaperType)
        {
            case PaperType.Letter:
            case PaperType.Legal:
            case PaperType.A3:
            case PaperType.A4:
            case PaperType.A5:
            case PaperType.B4:
            case PaperType.B5:
                stream.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865348240), pageSetup.PaperType.ToString().ToLowerInvariant());
                break;

            default:
                // InvariantCulture keeps the numbers in one form whatever the machine's culture,
                // e.g. with a dot as decimal separator.
                stream.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865348267), pageSetup.PageWidth);
                stream.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865348275), pageSetup.PageHeight);
                break;
        }
    }
}
