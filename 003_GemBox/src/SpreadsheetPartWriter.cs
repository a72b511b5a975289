/*
 * Base for writers that add a workbook's package parts to the output document. Subclasses supply
 * the part collection and assign context; the helper methods then create parts in the document's
 * node tree, each with a delegate that writes its bytes later. WriteDataSheetIfMissing records the
 * names of newly created parts that have a given content-type prefix. WriteExternalLinks and
 * WriteDrawings take that list so they do not write the same picture or stream source twice.
 * GetOrCreatePart caches parts per instance, so a part reached through several relations is
 * created only once.
 */
using GemBox.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal abstract class SpreadsheetPartWriter : DocumentStreamWriter
{
    /// <summary>
    /// Not assigned in this class; every method that reads it needs a subclass to have set it
    /// first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected WorkbookWriter context;
    /// <summary>
    /// Created on first use by GetOrCreatePart and shared across its recursive calls.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected IDictionary<PartContent, ContentWriter> partCache;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ExportOptions options;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ExcelFile workbook;

    /// <summary>
    /// May return null; the methods that use it then skip the part collection.
    /// </summary>
    protected abstract WorkbookContext GetPartCollection();

    protected SpreadsheetPartWriter(ReportSourceBase source, ExcelFile workbook, ExportOptions options)
        : base(source)
    {
        this.workbook = workbook;
        // Null options throw before the style cache is touched.
        this.options = options ?? throw new ArgumentNullException(StringTable.GetLabel(-535064291));
        // Invalidates the workbook's cell style cache before any part is written.
        this.GetWorkbook().Styles.GetCellStyleCache().Invalidate();
    }

    protected ExportOptions GetOptions()
    {
        return this.options;
    }

    internal ExcelFile GetWorkbook()
    {
        return this.workbook;
    }

    /// <summary>
    /// Adds each worksheet's row count to the progress total.
    /// </summary>
    protected void AddWorksheetTasks()
    {
        foreach (ExcelWorksheet worksheet in this.GetWorkbook().Worksheets)
        {
            this.context.GetProgress().IncrementTotalTasks(worksheet.Rows.Count);
        }
    }

    protected void AddCollectionRelations(DrawingTarget target)
    {
        WorkbookContext parts = this.GetPartCollection();
        if (parts != null)
        {
            foreach (ArchiveEntry item in parts.GetDefinitions())
            {
                target.Add(item);
            }
        }
    }

    /// <summary>
    /// Each of the three sheet kinds adds a relation only when DocumentPropertiesWriter returns a
    /// target for it, and all three targets are formatted into the same template.
    /// </summary>
    protected void AddDocumentProperties(DrawingTarget target)
    {
        string worksheetTarget = DocumentPropertiesWriter.GetWorksheetTarget(this.context, this.GetWorkbook());
        if (worksheetTarget != null)
        {
            target.AddRelation(null, CorePartNames.WorksheetRelation.GetRelationType(), FieldNameResolver.Format(StringTable.GetLabel(-535622774), worksheetTarget), false);
        }
        string chartsheetTarget = DocumentPropertiesWriter.GetChartsheetTarget(this.context, this.GetWorkbook());
        if (chartsheetTarget != null)
        {
            target.AddRelation(null, PartTypes.Chartsheet.GetRelationType(), FieldNameResolver.Format(StringTable.GetLabel(-535622774), chartsheetTarget), false);
        }
        string dialogsheetTarget = DocumentPropertiesWriter.GetDialogsheetTarget(this.context, this.GetWorkbook());
        if (dialogsheetTarget != null)
        {
            target.AddRelation(null, PartTypes.Dialogsheet.GetRelationType(), FieldNameResolver.Format(StringTable.GetLabel(-535622774), dialogsheetTarget), false);
        }
    }

    /// <summary>
    /// Creates or reuses a part for every item in the part collection, then makes sure the data
    /// sheet part exists. If no item has its path, a new part is added and WriteBlank fills it;
    /// this also happens when the collection is null.
    /// </summary>
    protected void WriteDataSheetIfMissing(IList<string> writtenParts)
    {
        bool found = false;
        string path = PartTypes.DataSheet.GetPartPath(StringTable.GetLabel(-535805238));
        WorkbookContext parts = this.GetPartCollection();
        if (parts != null)
        {
            foreach (PartContent item in parts.GetItems2())
            {
                this.GetOrCreatePart(item, out bool created);
                // Only newly created parts are recorded; a part that already exists in the node
                // tree is not added to writtenParts.
                if (created && item.GetContentType().StartsWith(StringTable.GetLabel(-535792173), StringComparison.OrdinalIgnoreCase))
                {
                    writtenParts.Add(item.GetPartName());
                }
                if (!found && (item.GetPartName() == path))
                {
                    found = true;
                }
            }
        }
        if (!found)
        {
            ContentWriter part = this.GetDocument().GetNodeTree().CreatePart(path, PartTypes.DataSheet.GetContentType(), true, false, false);
            part.SetWriter(WriteBlank);
        }
    }

    private static void WriteBlank(Stream stream)
    {
        using (StreamWriter writer = new StreamWriter(stream))
        {
            writer.Write(StringTable.GetLabel(-535064312));
        }
    }

    /// <summary>
    /// Returns the cached writer if there is one; otherwise an existing node-tree part, which is
    /// not cached and leaves created false; otherwise a new part. The new part is cached before its
    /// relations are resolved, so a relation that leads back to it finds the cache entry instead of
    /// recursing without end.
    /// </summary>
    private ContentWriter GetOrCreatePart(PartContent part, out bool created)
    {
        if (this.partCache == null)
        {
            this.partCache = new Dictionary<PartContent, ContentWriter>();
        }
        created = false;
        if (!this.partCache.TryGetValue(part, out var writer))
        {
            if (this.GetDocument().GetNodeTree().TryGetPart(part.GetPartName(), out writer))
            {
                return writer;
            }
            created = true;
            writer = this.GetDocument().GetNodeTree().CreatePart(part.GetPartName(), part.GetContentType(), part.IsCompressed(), false, false);
            this.partCache.Add(part, writer);
            // The lambda reads part.GetData() when it is invoked, not when it is registered.
            writer.SetWriter(stream => stream.Write(part.GetData(), 0, part.GetData().Length));
            if (part.GetRelations() != null)
            {
                foreach (PdfNamedValue pair in part.GetRelations())
                {
                    // String values become relations to a plain target; object values are parts,
                    // which are created or reused recursively before being linked.
                    if (pair.IsStringValue())
                    {
                        writer.GetRelations().AddRelation(pair.GetNamespaceUri(), pair.GetLocalName(), pair.GetStringValue());
                    }
                    else
                    {
                        ContentWriter related = this.GetOrCreatePart(pair.GetObjectValue(), out bool relatedCreated);
                        if (related != null)
                        {
                            writer.GetRelations().AddRelation(pair.GetNamespaceUri(), pair.GetLocalName(), related);
                        }
                    }
                }
            }
        }
        return writer;
    }

    /// <summary>
    /// Skips pictures whose file name is already in writtenParts.
    /// </summary>
    protected void WriteExternalLinks(IList<string> writtenParts)
    {
        foreach (PictureItem item in this.context.GetPictures())
        {
            if (!writtenParts.Contains(item.GetFileName()))
            {
                this.WritePicture(item);
            }
        }
    }

    /// <summary>
    /// A stream source is also skipped when the node tree already holds a part with its file name.
    /// </summary>
    protected void WriteDrawings(IList<string> writtenParts)
    {
        foreach (WorkbookStreamSource item in this.context.GetStreamSources())
        {
            if (!writtenParts.Contains(item.GetFileName()) && !this.GetDocument().GetNodeTree().Contains(item.GetFileName()))
            {
                this.WriteStreamSource(item);
            }
        }
    }

    private void WritePicture(PictureItem picture)
    {
        this.GetDocument().GetNodeTree().CreatePart(picture.GetFileName(), EnumMappings.FormatPictureFormat(picture.GetPictureFormat()), true, false, false).SetWriter(picture.WriteImage);
    }

    private void WriteStreamSource(WorkbookStreamSource source)
    {
        this.GetDocument().GetNodeTree().CreatePart(source.GetFileName(), source.GetFilePath(), true, false, false).SetWriter(source.WriteTo);
    }

    /// <summary>
    /// Each part is added compressed, with one fixed content type, and is written by its own Write
    /// method.
    /// </summary>
    protected void WriteRootParts()
    {
        foreach (WorkbookWriter.MediaPart current in this.context.GetRootParts())
        {
            this.GetDocument().GetNodeTree().CreatePart(current.GetPath(), FunctionDescriptors.FunctionEntry23.GetContentType(), true, false, false).SetWriter(current.Write);
        }
    }

    protected void WriteSupportParts()
    {
        foreach (WorkbookWriter.MediaPart current in this.context.GetSupportParts())
        {
            this.GetDocument().GetNodeTree().CreatePart(current.GetPath(), FunctionDescriptors.FunctionEntry21.GetContentType(), true, false, false).SetWriter(current.Write);
        }
    }

    protected void WriteMediaParts()
    {
        foreach (SourceEntry current in this.context.GetSourceEntries())
        {
            this.GetDocument().GetNodeTree().CreatePart(current.GetTitle(), current.GetKey(), true, false, false).SetWriter(current.GetParent().Save);
        }
    }

    /// <summary>
    /// Lowercases only the first character, using invariant rules; an empty string throws
    /// IndexOutOfRangeException and null throws NullReferenceException.
    /// </summary>
    internal static string LowerFirstChar(string text)
    {
        char[] chArray = text.ToCharArray();
        chArray[0] = char.ToLowerInvariant(chArray[0]);
        return new string(chArray);
    }
}
