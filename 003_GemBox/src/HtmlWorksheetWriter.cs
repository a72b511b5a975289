/*
 * Exports a workbook as HTML spread over several files: a named main document, a document at a
 * fixed file name inside FilesDirectory, one file per worksheet in that directory, and image files
 * unless images are embedded. The constructor checks that an EntireFile export has a destination
 * and creates the directory up front. The markup itself comes from inherited writers (bwzi, bwzh,
 * bwzj), each given the XmlWriter2 its caller opened. The header hooks do nothing in this class.
 */
using System;
using System.Xml;
using GemBox.Spreadsheet;

#pragma warning disable

internal sealed class HtmlWorksheetWriter : HtmlExporter
{
    // Methods
    public HtmlWorksheetWriter(HtmlSaveOptions options, XmlWriter2 writer, string path, ExcelFile workbook) : base(options, writer, path, workbook)
    {
        // An EntireFile export with neither a path nor a files directory has nowhere to write, so
        // it fails at once with a SpreadsheetException.
        if (SaveOptions.SelectionType == SelectionType.EntireFile && 
            String.IsNullOrEmpty(path) && String.IsNullOrEmpty(FilesDirectory))
        {
            throw new SpreadsheetException(StringTable.GetLabel(-535503641));
        }
        else if (SaveOptions.SelectionType == SelectionType.EntireFile)
        {
            Utilities.CreateDirectory(FilesDirectory, null);
        }
    }

    public override void WriteNamedDocument()
    {
        // The main document is named from the file name without its extension. Leading slashes and
        // backslashes are trimmed from the second argument, so it begins as a relative path.
        bwzi(Writer, System.IO.Path.GetFileNameWithoutExtension(FilePath),
            (FilesDirectoryName + StringTable.GetLabel(-535622774)).TrimStart(new char[]{ '/', '\\' }));
    }

    public override void WriteDocument()
    {
        // FileMode.Create replaces an existing file of the same name.
        using (System.IO.Stream stream = new System.IO.FileStream(
            System.IO.Path.Combine(FilesDirectory, StringTable.GetLabel(-535504742)), System.IO.FileMode.Create))
        {
            using (XmlWriter2 writer = new XmlWriter2(XmlWriter.Create(stream, this.SaveOptions.csqu())))
            {
                this.bwzh(writer, null);
            }
        }
    }

    public override void WriteRange(CellRange range)
    {
        this.__n945f9c468b1132cce4bb97c8(range, this.Writer);
    }

    public override void WriteWorksheet(int sheetIndex, string fileName)
    {
        var filePath = System.IO.Path.Combine(FilesDirectory, fileName);

        // File.Create also overwrites an existing worksheet file.
        using (System.IO.Stream stream = System.IO.File.Create(filePath))
        {
            using (var writer = new XmlWriter2(XmlWriter.Create(stream, this.SaveOptions.csqu())))
            {
                this.bwzj(
                    Workbook.Worksheets[sheetIndex].csdr(), filePath, writer);
            }
        }
    }

    public override void WriteResources()
    {
        // Runs only when there are images and they are not embedded.
        if (ImageResources.Values.Count > 0 && !EmbedImages)
        {
            if (!String.IsNullOrEmpty(FilesDirectory))
            {
                Utilities.CreateDirectory(FilesDirectory, null);
            }

            foreach (var resource in ImageResources.Values)
            {
                // With a null FilesDirectory, the image name alone is used, which resolves against
                // the current directory.
                System.IO.File.WriteAllBytes(
                    System.IO.Path.Combine(FilesDirectory ?? String.Empty, resource.aycu()), resource.aycs().ToArray());
            }
        }
    }

    public override string __nee9faed411ec1fd4eece64cb()
    {
        // Returns empty for EntireFile exports or when there is no directory name; otherwise it
        // formats the label with the directory name in invariant culture.
        if (String.IsNullOrEmpty(FilesDirectoryName) || SaveOptions.SelectionType == SelectionType.EntireFile)
        {
            return String.Empty;
        }
        else
        {
            return System.String.Format(
                System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535502962), FilesDirectoryName);
        }
    }

    public override void WriteHeader(string title) {}
    public override void WriteDocumentHeader() {}
    public override void __n17608cffea3cbc89c53d69a7() {}
}
